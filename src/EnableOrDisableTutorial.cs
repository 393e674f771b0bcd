/*
 * Controls the tutorial prompt and records the player's choice in PlayerPrefs. Playing the
 * tutorial clears both flags and shows the content; skipping sets both flags to 1 and tells the
 * selection screen to recheck its status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableOrDisableTutorial : MonoBehaviour
{
    [SerializeField] GameObject tutorialPanel;
    [SerializeField] GameObject tutorialContent;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void ActivateTutorial() {
        // Creates the completed flag with 0 only if it is missing, so an existing value is never
        // overwritten.
        if (!PlayerPrefs.HasKey("TutorialCompleted"))
        {
            PlayerPrefs.SetInt("TutorialCompleted", 0);
        }

        // GetInt returns 0 when TutorialPlayed has never been saved, so a first run also shows the
        // panel.
        if (PlayerPrefs.GetInt("TutorialPlayed") == 0)
        {
            StartCoroutine(CO_EnableTutorial());
        }
        else
        {
            tutorialPanel.SetActive(false);
        }
    }

    private IEnumerator CO_EnableTutorial() {
        // Uses scaled time, so the panel waits for as long as Time.timeScale is 0.
        yield return new WaitForSeconds(1f);
        tutorialPanel.SetActive(true);
    }

    public void PlayTutorial() {
        PlayerPrefs.SetInt("TutorialCompleted", 0);
        PlayerPrefs.SetInt("TutorialPlayed", 0);
        tutorialContent.SetActive(true);
    }

    public void SkipTutorial() {
        PlayerPrefs.SetInt("TutorialPlayed", 1);
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        FindObjectOfType<SelectionScreenCanvas>().CheckTutorialStatus();
        tutorialContent.SetActive(false);
    }
}
