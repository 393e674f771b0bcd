// Stand-in for the networking library's behaviour: server and ownership flags read from the
// single NetworkManager of this process.
namespace Unity.Netcode
{
    public class NetworkBehaviour : UnityEngine.MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;

        public bool IsServer => NetworkManager.Singleton != null && NetworkManager.Singleton.IsServer;

        public ulong OwnerClientId { get; set; }

        public bool IsOwner => NetworkManager.Singleton != null && NetworkManager.Singleton.LocalClientId == OwnerClientId;
    }
}
