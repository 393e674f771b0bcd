/*
 * Shows an info panel the first time the player touches this trigger, and stops game time by
 * setting Time.timeScale to 0. It then fills the panel text with a hint chosen by the name of the
 * item set as spawnItem on the ObstacleSpawning component of the same GameObject. Nothing in this
 * class hides the panel or restores the time scale.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class AlertInfo : MonoBehaviour
{
    [SerializeField] 
    private GameObject infoPanel;  
    [SerializeField] 
    private TextMeshProUGUI infoText;  

    private ObstacleSpawning obstacleSpawning;

    void Start()
    {
        // The lookup is on this GameObject, so the trigger collider and the ObstacleSpawning
        // component must live on the same object.
        obstacleSpawning = GetComponent<ObstacleSpawning>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // The panel is shown and time is stopped before the text is chosen. UI text can still
            // be set while timeScale is 0.
            infoPanel.SetActive(true);
            Time.timeScale = 0;
            // Matches are exact and case-sensitive. A name not listed here, for example
            // "ambulance", leaves whatever text the panel already held.
            if (obstacleSpawning.spawnItem.name == "Ambulance")
            {
                infoText.text = "Crash into the Ambulance to get a Health Pickup";
            }
            else if (obstacleSpawning.spawnItem.name == "Bulldozer")
            {
                infoText.text = "Avoid Crashing into the bulldozer";
            }
            else if( obstacleSpawning.spawnItem.name == "Zebra2Lane")
            {
                infoText.text = "Hit the zebra!!!!!!";
            }
            else if ( obstacleSpawning.spawnItem.name == "SupermanChase")
            {
                infoText.text = "Beware!! A rouge Superman is coming!!!";
            }
            else if( obstacleSpawning.spawnItem.name == "Alien")
            {
                infoText.text = "Hit the Alien!!!!! ";
            }
            else if ( obstacleSpawning.spawnItem.name == "DeathStar")
            {
                infoText.text = "Avoid staying in the same lane when death star appears!";
            }
            else if( obstacleSpawning.spawnItem.name == "UFO")
            {
                 infoText.text = "When the UFO comes, it will follow you for a certain time.....Try changing lanes to avoid getting caught!!!.";
            }
            else if( obstacleSpawning.spawnItem.name == "Tornado")
            {
                 infoText.text = "Avoid the Tornadoooo!!!.";
            }
            else if (obstacleSpawning.spawnItem.name == "Mummy")
            {
                 infoText.text = "Hit the mummy!!!.";
            }
            else if (obstacleSpawning.spawnItem.name == "Scorpion")
            {
                 infoText.text = "Avoid Getting hit by the scorpion poision!!!.";
            }

        }    
    }
}
