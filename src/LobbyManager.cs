/*
 * Groups players into lobbies of up to four on the server and pushes each lobby's roster to its
 * members. Start calls StartServer whenever a NetworkManager exists. When IsServer holds, a click
 * is assigned directly; otherwise it becomes a ServerRpc that reaches the same assignment with the
 * sender's client id. After any roster change, UpdateLobbyUI redraws the server's own display and
 * sends the names as one newline-joined string to that lobby's clients.
 */
using Unity.Netcode;
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class LobbyManager : NetworkBehaviour
{
    /// <summary>
    /// Players and ClientIds are parallel lists: index i in both describes the same player, which
    /// the disconnect handler depends on.
    /// </summary>
    private class Lobby
    {
        public string LobbyID;
        public List<string> Players = new List<string>();
        public List<ulong> ClientIds = new List<ulong>();
    }

    /// <summary>
    /// Lobbies are never removed, even when they become empty, so numbering new ones from Count + 1
    /// keeps each LobbyID unique.
    /// </summary>
    private List<Lobby> lobbies = new List<Lobby>();
    private const int MaxPlayersPerLobby = 4;

    private void Start()
    {
        if (NetworkManager.Singleton != null)
        {
            NetworkManager.Singleton.StartServer();
            NetworkManager.Singleton.OnClientConnectedCallback += (clientId) =>
            {
                Debug.Log($"NetworkManager: Client {clientId} connected.");
            };
            NetworkManager.Singleton.OnClientDisconnectCallback += (clientId) =>
            {
                Debug.Log($"NetworkManager: Client {clientId} disconnected.");
                // The slot index is looked up by client id, and the same index is then removed
                // from both lists so they stay aligned.
                Lobby lobby = lobbies.Find(l => l.ClientIds.Contains(clientId));
                if (lobby != null)
                {
                    int slot = lobby.ClientIds.IndexOf(clientId);
                    lobby.Players.RemoveAt(slot);
                    lobby.ClientIds.RemoveAt(slot);
                    UpdateLobbyUI(lobby);
                }
            };

        }
    }

    public void OnClassicButtonClicked()
        {
            Debug.Log("LobbyManager: OnClassicButtonClicked invoked.");
            string playerName = GameDataManager.instance.DataHolder.data.username;
            Debug.Log("LobbyManager: playerName: " + playerName);
            // A player on the server instance uses ServerClientId as their client id, so both
            // paths store an id in the lobby.
            if (IsServer)
            {
                Debug.Log($"LobbyManager: Player {playerName} clicked Classic mode (Server).");
                AssignPlayerToLobby(playerName);
            }
            else
            {
                Debug.Log($"LobbyManager: Player {playerName} clicked Classic mode (Client).");
                JoinClassicModeServerRpc(playerName);
            }
        }

    /// <summary>
    /// RequireOwnership = false lets any connected client call this on an object it does not own;
    /// SenderClientId identifies who asked.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void JoinClassicModeServerRpc(string playerName, ServerRpcParams rpcParams = default)
    {
        Debug.Log($"LobbyManager: JoinClassicModeServerRpc invoked for player {playerName}");
        AssignPlayerToLobby(playerName, rpcParams.Receive.SenderClientId);
    }

    private void AssignPlayerToLobby(string playerName)
    {
        AssignPlayerToLobby(playerName, NetworkManager.ServerClientId);
    }

    private void AssignPlayerToLobby(string playerName, ulong clientId)
    {
        Debug.Log($"LobbyManager: Assigning player {playerName} to a lobby.");

        // A client already placed anywhere is not added twice; their current lobby is simply
        // re-sent.
        Lobby existing = lobbies.Find(l => l.ClientIds.Contains(clientId));
        if (existing != null)
        {
            Debug.LogWarning($"LobbyManager: Client {clientId} is already in {existing.LobbyID}!");
            UpdateLobbyUI(existing);
            return;
        }

        // First-fit choice: with lobbies holding 4 and 2 players, the second is picked; if all are
        // full, a new one is made, for example Lobby_3 after two.
        Lobby lobby = lobbies.Find(lobby => lobby.Players.Count < MaxPlayersPerLobby);
        if (lobby == null)
        {

            lobby = new Lobby { LobbyID = $"Lobby_{lobbies.Count + 1}" };
            lobbies.Add(lobby);


            Debug.Log($"LobbyManager: Created new lobby {lobby.LobbyID}");
        }

        // A name already in the chosen lobby is refused, and its client id is not stored, which
        // keeps the two lists the same length.
        if (!lobby.Players.Contains(playerName))
        {
            lobby.Players.Add(playerName);
            lobby.ClientIds.Add(clientId);
            Debug.Log($"LobbyManager: Player {playerName} joined {lobby.LobbyID}");
        }
        else
        {
            Debug.LogWarning($"LobbyManager: Player {playerName} is already in the lobby!");
        }


        UpdateLobbyUI(lobby);
    }

    /// <summary>
    /// Shows the lobby on the server and on each of its clients.
    /// </summary>
    private void UpdateLobbyUI(Lobby lobby)
    {
        Debug.Log($"Server: Updating lobby UI for {lobby.LobbyID}");
        LobbyUIManager.Instance?.UpdateLobbyDisplay(lobby.Players);
        // Only the lobby's own client ids receive the roster, while the server's local display
        // shows whichever lobby changed last.
        UpdateLobbyClientRpc(string.Join("\n", lobby.Players),
            new ClientRpcParams { Send = new ClientRpcSendParams { TargetClientIds = lobby.ClientIds.ToArray() } });

        foreach (string player in lobby.Players)
        {
            Debug.Log($"Lobby {lobby.LobbyID} - Player: {player}");
        }
    }

    [ClientRpc]
    private void UpdateLobbyClientRpc(string players, ClientRpcParams clientRpcParams = default)
    {
        LobbyUIManager.Instance?.UpdateLobbyDisplay(new List<string>(players.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries)));
    }
}
