using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Transactions;

/// <summary>
/// Runs a one-time time-attack tutorial. The time attack button stays locked until the first
/// highlighted button is clicked.
/// </summary>
public class TATutorialManager : MonoBehaviour
{
    public GameObject tutorialObject;
    public GameObject firstButtonHighlight;
    public GameObject secondButtonHighlight;
    public TMP_Text dialogueText;
    public string[] dialogues;

    public Button firstButton;
    public Button timeAttackButton;

    int currentDialogueIndex = 0;

    void Start()
    {
        // A missing key and a stored 0 both mean first run. The flag is saved at once, so leaving
        // partway through does not show the tutorial again.
        if (!PlayerPrefs.HasKey("TutorialShown") || PlayerPrefs.GetInt("TutorialShown") == 0)
        {
            // Enable the tutorial for the first time
            tutorialObject.SetActive(true);
            timeAttackButton.interactable = false;

            // Start the dialogue sequence
            StartCoroutine(TutorialSequence());

            // Mark the tutorial as shown
            PlayerPrefs.SetInt("TutorialShown", 1);
            PlayerPrefs.Save();
        }
        else
        {
            // Tutorial has already been shown, disable it
            tutorialObject.SetActive(false);
        }
    }

    IEnumerator TutorialSequence()
    {
        dialogueText.text = dialogues[currentDialogueIndex];

        firstButtonHighlight.SetActive(true);

        yield return new WaitForSeconds(2.5f);
        // Only the dialogue hides after 2.5 seconds; the first button highlight stays on.
        tutorialObject.SetActive(false);

        // The listener is added only after the delay, so clicks in the first 2.5 seconds do not
        // advance the tutorial.
        firstButton.onClick.AddListener(OnFirstButtonClicked);
        // Resumes once OnFirstButtonClicked raises the index. Without a secondButtonHighlight, the
        // time attack button stays non-interactable.
        yield return new WaitUntil(() => currentDialogueIndex > 0);

        // Activate second button highlight after clicking the first button
        if (secondButtonHighlight != null)
        {
            timeAttackButton.interactable = true;
            secondButtonHighlight.SetActive(true);
        }
    }

    // Method to handle the action when the first button is clicked
    void OnFirstButtonClicked()
    {
        // Here the index acts only as a clicked flag. Only dialogues[0] is ever displayed.
        currentDialogueIndex++;

        firstButtonHighlight.SetActive(false);

        // Unsubscribe from the onClick event
        firstButton.onClick.RemoveListener(OnFirstButtonClicked);
    }

    void Update()
    {

    }
}
