// Stand-in for the networking library's manager: one process, no transport; StartServer makes
// this process the server.
using System;

namespace Unity.Netcode
{
    public class NetworkManager : UnityEngine.MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }

        public const ulong ServerClientId = 0;

        public bool IsServer { get; private set; }

        public ulong LocalClientId { get; set; }

        public event Action<ulong> OnClientConnectedCallback;

        public event Action<ulong> OnClientDisconnectCallback;

        void Awake()
        {
            if (Singleton == null) Singleton = this;
        }

        public bool StartServer()
        {
            IsServer = true;
            LocalClientId = ServerClientId;
            return true;
        }

        /// <summary>Disconnects a client; the server hears of it through OnClientDisconnectCallback.</summary>
        public void DisconnectClient(ulong clientId) => OnClientDisconnectCallback?.Invoke(clientId);
    }
}
