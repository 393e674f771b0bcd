/*
 * Holds one networked ready flag per object and wires a scene button named Ready to it. The button
 * stays disabled for two seconds after enable. After that, a click by the owner sends a ServerRpc
 * that sets the flag on the server. Each peer's OnValueChanged handler then updates the status
 * text and turns the button off while ready.
 */
using UnityEngine;
using Unity.Netcode;
using UnityEngine.UI;
using TMPro;


public class PlayerReadyManager :NetworkBehaviour
{
    public Button readyButton;
    public TMP_Text readyStatusText;
    
    /// <summary>
    /// Defaults to false, and it is written only inside ServerRpcs, so every change originates on
    /// the server.
    /// </summary>
    private NetworkVariable<bool> isReady = new NetworkVariable<bool>();

    void OnEnable()
    {
        if (readyButton == null)
        {
            // Used only when the Inspector left it empty; it looks up a GameObject named exactly
            // "Ready".
            readyButton = GameObject.Find("Ready")?.GetComponent<Button>();
            Debug.Log(readyButton != null ? "Ready button found." : "Ready button not found.");
        }

        if (readyButton != null)
        {
            Debug.Log("Starting coroutine to enable button.");
            // The listener is added only when the delayed coroutine completes, so clicks in the
            // first two seconds do nothing.
            readyButton.interactable = false;
            StartCoroutine(EnableButtonWithDelay(2f));
        }
        else
        {
            Debug.LogError("Ready button is null or not owner.");
        }

        if (isReady != null)
        {
            isReady.OnValueChanged += UpdateReadyStatus;
        }
    }

    void OnDisable()
    {
        // Removing the listener here means a later re-enable adds it only once, after a fresh
        // delay.
        isReady.OnValueChanged -= UpdateReadyStatus;
        if (readyButton != null)
        {
            readyButton.onClick.RemoveListener(SetReady);
        }
    }


    void Start()
    {
        Debug.Log($"PlayerReadyManager: OwnerClientId={OwnerClientId}, IsOwner={IsOwner}");
    }

    System.Collections.IEnumerator EnableButtonWithDelay(float delay)
    {
        Debug.Log("Coroutine started, waiting for delay.");
        yield return new WaitForSeconds(delay);
        if (readyButton != null)
        {
            readyButton.onClick.AddListener(SetReady);
            readyButton.interactable = true;
            Debug.Log("Listener added to the ready button.");
        }
        else
        {
            Debug.LogError("Ready button is null when trying to add listener.");
        }
    }

    void SetReady()
    {
        
        // Only the owning peer sends the request, so a shared Ready button marks just its owner's
        // object.
        if (IsOwner)
        {
            SetReadyServerRpc();
        }
    }

    [ServerRpc(RequireOwnership = false)]
    void SetReadyServerRpc()
    {
        isReady.Value = true;
        readyButton.interactable = false;   
    }

    void SetNotReady()
    {
        if (IsOwner)
        {
            SetNotReadyServerRpc();
        }
    }

    [ServerRpc(RequireOwnership = false)]
    void SetNotReadyServerRpc(ServerRpcParams rpcParams = default)
    {
        isReady.Value = false;
    }

    void UpdateReadyStatus(bool oldValue, bool newValue)
    {
        // Runs on each peer whose handler is subscribed; being ready disables the button and not
        // being ready re-enables it.
        readyStatusText.text = newValue ? "Ready" : "Not Ready";
        readyButton.interactable = !newValue;
    }
}
