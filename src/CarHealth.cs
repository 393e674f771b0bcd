/*
 * A health pickup. A short delay after start, it finds the player car and every enemy car by tag,
 * along with its own AudioSource. When one of those cars enters its trigger while its sprite is
 * still visible, it plays the sound, calls that car's HealthBoost, hides the sprite and destroys
 * itself half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarHealth : MonoBehaviour
{
    [SerializeField] GameObject playerCar;
    [SerializeField] GameObject[] aiCar;
    private AudioSource audioSource;


   private void Start()
    {
        StartCoroutine(FindPlayerCar());
    }

    IEnumerator FindPlayerCar()
    {
        // aiCar is filled only by this one search, so enemies tagged later never match in the
        // trigger.
        yield return new WaitForSeconds(0.1f);
        playerCar = GameObject.FindGameObjectWithTag("Player");
        aiCar=GameObject.FindGameObjectsWithTag("Enemy");
        audioSource = GetComponent<AudioSource>(); // get audio source automatically from gameobject
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // A hidden sprite means the pickup is taken; it heals once.
        if (!gameObject.GetComponent<SpriteRenderer>().enabled)
            return;
        // Needs the delayed search to have finished; before then playerCar is null and the player
        // gets nothing.
        if (col.gameObject.CompareTag("Player")&&playerCar!=null)
        {
            audioSource.Play();
            StartCoroutine(PlaySound());
            playerCar.GetComponent<PlayerCar>().HealthBoost();
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }
        if (col.gameObject.CompareTag("Enemy"))
        {
           for(int i=0;i<aiCar.Length;i++)
            {
                // Healing happens only when the collider belongs to one of the enemies stored at
                // start.
                if(aiCar[i]!=null && col.gameObject == aiCar[i])
                {
                    audioSource.Play();
                    StartCoroutine(PlaySound());
                    aiCar[i].GetComponent<AICar>().HealthBoost();
                    gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    // Stops at the first match so one pickup heals a single car.
                    break;
                }
            }

        }
    }

    IEnumerator PlaySound()
    {
       // The wait gives the sound time to play before the object, and its AudioSource with it, is
       // destroyed.
       yield return new WaitForSeconds(0.5f);
       Destroy(gameObject);
    }
}
