/*
 * Shows a text message on a spawned canvas, and closing it destroys the whole canvas object.
 */
using TMPro; 
using UnityEngine;
using UnityEngine.UI;

public class MessageCanvas : MonoBehaviour
{
    public TMP_Text messageText; 

    public void SetMessage(string message)
    {
        messageText.text = message;
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
