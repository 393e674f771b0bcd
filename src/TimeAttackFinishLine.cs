/*
 * Ends a time-attack race when the player's car crosses the finish line. At start it caches its
 * audio source and the main camera, takes the Countdown from the object tagged GameManager, and
 * one second later looks up the object tagged Player. The first Player contact plays the finish
 * sound, stops the timer, freezes the camera, hides the HUD, stops and hides the car, and then
 * shows the race-over panel. The panel gets the win sequence and the countdown's end time in that
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TimeAttackFinishLine : MonoBehaviour
{
    [SerializeField] GameObject raceOverPanelPrefab;  // Reference to the race over panel prefab
    [SerializeField] GameObject topDashboard;
    private GameObject raceOverPanelInstance;  // Instance of the race over panel
    private AudioSource finishLineAudio;
    private Camera mainCamera;
    [SerializeField] GameObject playerCar;
    private Countdown countdown;
    private bool hasRaceEnded = false;

    void Start()
    {
        finishLineAudio = GetComponent<AudioSource>();
        mainCamera = Camera.main;

        // The one-second delay lets the car spawn first; the lookup then replaces any car set in
        // the inspector.
        StartCoroutine(FindPlayerCar());

        GameObject gameManager = GameObject.FindGameObjectWithTag("GameManager");
        if (gameManager != null)
        {
            countdown = gameManager.GetComponent<Countdown>();
        }
        else
        {
            Debug.LogError("GameManager with Countdown script not found.");
        }
    }

    private IEnumerator FindPlayerCar()
    {
        yield return new WaitForSeconds(1f);

        playerCar = GameObject.FindGameObjectWithTag("Player");
        if (playerCar == null)
        {
            Debug.LogError("Player car not found. Ensure the Player tag is assigned.");
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The latch is set only on Player contact, so any later entry, including re-entry, is
        // ignored.
        if (hasRaceEnded) return;
        if (topDashboard == null)
        {
            // The HUD is looked up lazily, on the first entry of any collider, when no dashboard
            // was assigned.
            topDashboard = FindObjectOfType<Hud>().gameObject;
        }
        // Check if the player car has entered the finish line
        if (collision.CompareTag("Player"))
        {
            hasRaceEnded = true;

            if (finishLineAudio != null)
            {
                finishLineAudio.Play();
            }

            if (countdown != null)
            {
                countdown.StopTimer();
            }

            if (mainCamera != null)
            {
                CameraFollow cameraFollow = mainCamera.GetComponent<CameraFollow>();
                if (cameraFollow != null)
                {
                    // Turning off the follow script leaves the camera parked at the finish.
                    cameraFollow.enabled = false;
                }
                else
                {
                    Debug.LogWarning("CameraFollow script not found on main camera.");
                }
            }

            topDashboard.SetActive(false);

            if (playerCar != null)
            {
                AudioSource carAudioSource = playerCar.GetComponent<AudioSource>();
                if (carAudioSource != null)
                {
                    carAudioSource.enabled = false;
                }

                PlayerCar playerCarController = playerCar.GetComponent<PlayerCar>();
                if (playerCarController != null)
                {
                    // The speed is set to zero before the car is deactivated, so the controller
                    // does not hold a leftover speed.
                    playerCarController.CurrentCarSpeed = 0;
                    playerCarController.gameObject.SetActive(false);  // Optionally hide the car
                }
            }

            // Show the Race Over Panel
            ShowRaceOverPanel();
        }
    }

    private void ShowRaceOverPanel()
    {
        if (raceOverPanelPrefab != null)
        {
            // The panel is created only once and reused after that.
            if (raceOverPanelInstance == null)
            {
                // Instantiate the Race Over Panel
                raceOverPanelInstance = Instantiate(raceOverPanelPrefab);
            }
            raceOverPanelInstance.SetActive(true);

            TimeAttackRaceOverCanvasScript raceOverPanelScript = raceOverPanelInstance.GetComponent<TimeAttackRaceOverCanvasScript>();
            // Win only starts a coroutine, so SetPlayerTime runs before the stats panel is
            // activated half a second later. The preset time is therefore used instead of the
            // countdown's current time.
            if (raceOverPanelScript != null && countdown != null)
            {
                raceOverPanelScript.Win();
                raceOverPanelScript.SetPlayerTime(countdown.EndTime(false));
            }
            else
            {
                Debug.LogWarning("TimeAttackRaceOverCanvasScript or Countdown is missing.");
            }
        }
        else
        {
            Debug.LogError("Race Over Panel Prefab is not assigned.");
        }
    }
}
