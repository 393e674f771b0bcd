/*
 * Keeps one persistent MessageManager that spawns message pop-ups from prefabs and turns the
 * status codes of wallet updates into text for the user. Each call creates a new canvas instance,
 * which closes itself through MessageCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : MonoBehaviour
{
    public static MessageManager Instance; 
    public GameObject messageCanvasPrefab;
    public GameObject ReloadCanvasPrefab; 

     void Awake()
    {
       
        // The first instance becomes the shared one. Any later copy destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        
        DontDestroyOnLoad(Instance);
    }


    public void ShowMessage(string message)
    {
        GameObject messageCanvas = Instantiate(messageCanvasPrefab);
        MessageCanvas msgScript = messageCanvas.GetComponent<MessageCanvas>();

        msgScript.SetMessage(message);
    }

    /// <summary>
    /// Only 201, 409 and 400 have their own texts. Any other code, including 200, falls through to
    /// the generic error message.
    /// </summary>
    public void HandleResponseStatus(int statusCode)
    {
        string message;

        switch (statusCode)
        {
            case 201:
                message = "Wallet address updated successfully.";
                break;
            case 409:
                message = "This wallet address already exists or has been added. Please contact support.";
                break;
            case 400:
                message = "Error updating wallet details. Please ensure the wallet address is correct and try again.";
                break;
            default:
                message = "An unexpected error occurred. Please try again.";
                break;
        }

        ShowMessage(message); 
    }


    public void ShowReloadCanvas(string message)
    {
          // All saved PlayerPrefs are wiped before the reload pop-up appears.
          PlayerPrefs.DeleteAll();

        GameObject messageCanvas = Instantiate(ReloadCanvasPrefab);
        MessageCanvas msgScript = messageCanvas.GetComponent<MessageCanvas>();

        msgScript.SetMessage(message);
    }
}
