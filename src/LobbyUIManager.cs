/*
 * Rebuilds a fixed four-slot lobby roster from a list of player names, marking the slot whose name
 * matches the logged-in user. A single static Instance is kept, and any later copy destroys itself
 * in Awake.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using Unity.Netcode;

public class LobbyUIManager : MonoBehaviour
{
    public static LobbyUIManager Instance;

    [SerializeField] private Transform playerSlotsParent; 
    [SerializeField] private GameObject playerSlotPrefab;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Debug.Log("LobbyUIManager: Instance initialized.");
        }
        else
        {
            Debug.LogWarning("LobbyUIManager: Multiple instances detected!");
            Destroy(gameObject); 
        }
    }

   
    public void UpdateLobbyDisplay(List<string> players)
    {
        ulong localClientId = NetworkManager.Singleton.LocalClientId;
        Debug.Log("Local Client ID: " + localClientId);


        // Destroy is deferred to the end of the frame, so old slots vanish only after the new ones
        // are built.
        foreach (Transform child in playerSlotsParent)
        {
            Destroy(child.gameObject);
        }


        // Four slots are always built: names from index 0 fill the first slots. For ["A","B"],
        // slots 3 and 4 read "Waiting...". Names past the fourth are not shown.
        for (int i = 0; i < 4; i++)
        {
            GameObject playerSlot = Instantiate(playerSlotPrefab, playerSlotsParent);

            TextMeshProUGUI playerNameText = playerSlot.transform.Find("PlayerName").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI readyStatusText = playerSlot.transform.Find("ReadyStatus").GetComponent<TextMeshProUGUI>();

            if (i < players.Count)
            {
                playerNameText.text = players[i];
                // The match is by name, so any slot whose name equals the local username shows
                // "You".
                readyStatusText.text = (players[i] == GameDataManager.instance.DataHolder.data.username) ? "You" : "Not Ready";
            }
            else
            {

                playerNameText.text = "Waiting...";
                readyStatusText.text = "Not Ready";
            }
        }
    }


}
