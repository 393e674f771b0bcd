/*
 * Shows "Level N" from New_LevelManager.Instance.levelToLoad for MaxTimeDisplay seconds, counted
 * with Time.deltaTime, then deactivates this GameObject; without a level manager instance it
 * deactivates at Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelNumberDisplay : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI TMP_LevelNumber;
    [SerializeField] float MaxTimeDisplay = 3f;
    [SerializeField] GameObject Canvas;
    float TimePassed;

    void Start()
    {
        if (New_LevelManager.Instance != null)
        {
            TMP_LevelNumber.text = "Level " + New_LevelManager.Instance.levelToLoad;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        TimePassed += Time.deltaTime;
        if (TimePassed >= MaxTimeDisplay)
        {
            gameObject.SetActive(false);
        }
    }
}
