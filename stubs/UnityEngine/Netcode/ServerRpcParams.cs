// Stand-in for the networking library's server call parameters: who sent the call.
namespace Unity.Netcode
{
    public struct ServerRpcParams
    {
        public ServerRpcReceiveParams Receive;
    }

    public struct ServerRpcReceiveParams
    {
        public ulong SenderClientId;
    }
}
