/*
 * Forwards a Classic-mode click to the first LobbyManager in the scene, or does nothing when none
 * exists.
 */
using UnityEngine;

public class JoinClassicButton : MonoBehaviour
{
    public void OnJoinClassicClicked()
    {
        LobbyManager lobbyManager = FindAnyObjectByType<LobbyManager>();
        if (lobbyManager != null)
        {
            lobbyManager.OnClassicButtonClicked();
        }
    }
}
