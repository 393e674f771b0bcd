/*
 * Covers the lobby and ready flows on a NetworkManager that is serving after the first tick. The
 * local host joins through JoinClassicButton. Other clients are simulated by calling the private
 * JoinClassicModeServerRpc through reflection with a chosen sender id. Slot names are read after a
 * tick so LobbyUIManager can redraw. The ready test checks that PlayerReadyManager picks up the
 * scene's only Button, keeps it locked for two seconds, then marks isReady on click.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : EngineTest
{
    [Fact]
    public void ClassicJoinFillsLobbiesOfFourAndShowsTheSlots()
    {
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
        var data = new PlayerData_Req { data = new PlayerData { username = "Racer" } };
        Build<GameDataManager>("GameDataManager", ("DataHolder", data)).gameObject.SetActive(true);
        GameObject slot = Engine.Prefab("Slot", p =>
        {
            Engine.Child(p, "PlayerName").AddComponent<TextMeshProUGUI>();
            Engine.Child(p, "ReadyStatus").AddComponent<TextMeshProUGUI>();
        });
        Transform slots = new GameObject("Slots").transform;
        Build<LobbyUIManager>("LobbyUI", ("playerSlotsParent", slots), ("playerSlotPrefab", slot)).gameObject.SetActive(true);
        var lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();
        var join = new GameObject("JoinClassic").AddComponent<JoinClassicButton>();
        // The first tick runs start-up, and only after it is the NetworkManager expected to be a
        // server.
        Engine.Tick(0.02f);
        Assert.True(NetworkManager.Singleton.IsServer);

        string[] Shown()
        {
            // Ticks before reading so the slots reflect the latest lobby change.
            Engine.Tick(0.02f);
            return slots.Cast<Transform>().Select(s => s.Find("PlayerName").GetComponent<TMP_Text>().text).ToArray();
        }
        join.OnJoinClassicClicked();
        Assert.Equal(new[] { "Racer", "Waiting...", "Waiting...", "Waiting..." }, Shown());
        // A second join by client 0 is logged as a warning and leaves Lobby_1 unchanged.
        join.OnJoinClassicClicked();
        Assert.Contains("Warning: LobbyManager: Client 0 is already in Lobby_1!", Engine.Log);
        Assert.Equal(new[] { "Racer", "Waiting...", "Waiting...", "Waiting..." }, Shown());

        MethodInfo rpc = typeof(LobbyManager).GetMethod("JoinClassicModeServerRpc", BindingFlags.Instance | BindingFlags.NonPublic);
        // Receive is filled by a nested initializer, so each call appears to come from the given
        // client id.
        void Client(ulong id) => rpc.Invoke(lobby, new object[] { "P" + id, new ServerRpcParams { Receive = { SenderClientId = id } } });
        // Clients 1 to 3 bring Lobby_1 to four players. A fifth player opens Lobby_2, and the
        // slots then show that lobby holding only P4.
        for (ulong id = 1; id <= 3; id++) Client(id);
        Assert.Equal(new[] { "Racer", "P1", "P2", "P3" }, Shown());
        Client(4);
        Assert.Contains("Log: LobbyManager: Player P4 joined Lobby_2", Engine.Log);
        Assert.Equal(new[] { "P4", "Waiting...", "Waiting...", "Waiting..." }, Shown());
        // Disconnecting client 2 shows Lobby_1 again, with P3 moved up into the gap. P5 is then
        // placed in Lobby_1, even though Lobby_2 also has room.
        NetworkManager.Singleton.DisconnectClient(2);
        Assert.Equal(new[] { "Racer", "P1", "P3", "Waiting..." }, Shown());
        Client(5);
        Assert.Contains("Log: LobbyManager: Player P5 joined Lobby_1", Engine.Log);
    }

    [Fact]
    public void ReadyButtonWorksAfterTwoSecondsAndMarksTheOwnerReady()
    {
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
        Button ready = new GameObject("Ready").AddComponent<Button>();
        TMP_Text status = Text<TextMeshProUGUI>("Status");
        var player = Build<PlayerReadyManager>("Player", ("readyStatusText", status));
        player.gameObject.SetActive(true);
        Assert.Same(ready, player.readyButton);
        Assert.False(ready.interactable);
        // The button stays locked at 1.9 s and is unlocked by 2.1 s.
        Engine.Run(1.9f);
        Assert.False(ready.interactable);
        Engine.Run(0.2f);
        Assert.True(ready.interactable);

        // A click sets the networked isReady, writes Ready to the status text and locks the button
        // again.
        ready.onClick.Invoke();
        Assert.True(Engine.Get<NetworkVariable<bool>>(player, "isReady").Value);
        Assert.Equal("Ready", status.text);
        Assert.False(ready.interactable);
    }
}
