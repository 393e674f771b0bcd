/*
 * Shows a line of dialogue in a box and pauses the game until the line times out. ShowDialogue
 * sets Time.timeScale to 0 and starts a coroutine that counts in real time, so it keeps running
 * while the game is paused. When the time is up, the coroutine restores normal speed, plays the
 * Exit animation and then hides the box. If the tutorial-completed flag is 1 at start, the box
 * starts hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogueManager : MonoBehaviour
{
    public TMP_Text dialogueText;
    public GameObject dialogueBox;
    public float displayDuration = 5f; // Time in seconds to display the dialogue
    public Animator dialogueBoxAnimator;
    private Coroutine hideDialogueCoroutine;

    private static readonly int Exit = Animator.StringToHash("Exit");

    void Start()
    {
        if(PlayerPrefs.GetInt("TutorialCompleted", 0) == 1)
        {
            dialogueBox.SetActive(false);
        }
    }

    public void ShowDialogue(string dialogue)
    {
        
        dialogueBox.SetActive(true);
        dialogueText.text = dialogue;

        // Restart the coroutine if already showing dialogue
        if (hideDialogueCoroutine != null)
        {
            // Stopping the earlier timer gives a new line the full display time, so an older
            // coroutine cannot unpause the game or hide the box early.
            StopCoroutine(hideDialogueCoroutine);
        }
        Time.timeScale = 0f;

        hideDialogueCoroutine = StartCoroutine(HideDialogueAfterTime(displayDuration));
    }

    private IEnumerator HideDialogueAfterTime(float duration)
    {
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
        dialogueBoxAnimator.SetTrigger(Exit);
        // Waits one real-time second so the Exit animation can play before the box is deactivated.
        yield return new WaitForSecondsRealtime(1f);
        HideDialogue();
        dialogueBox.SetActive(false);
        
    }

    private void HideDialogue()
    {
        if (hideDialogueCoroutine != null)
        {
            StopCoroutine(hideDialogueCoroutine);
        }
        dialogueBox.SetActive(false);
    }
    
    public void CompleteTutorial()
    {
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        PlayerPrefs.Save();
        dialogueBox.SetActive(false);
    }
}
