/*
 * When an object tagged Player enters its 2D trigger, sends its stored text to the dialogue
 * manager. Once the tutorial is completed, it disables itself at start.
 */
using UnityEngine;

public class DialogueTrigger : MonoBehaviour
{
    public DialogueManager dialogueManager;
    [TextArea]
    public string dialogue;
    // Start is called before the first frame update
    
    void Start()
    {
        if(PlayerPrefs.GetInt("TutorialCompleted", 0) == 1)
        {
            gameObject.SetActive(false);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            dialogueManager.ShowDialogue(dialogue);
        }
    }
}
