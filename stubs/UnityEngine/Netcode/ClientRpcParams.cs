// Stand-in for the networking library's client call parameters: which clients the call goes to.
using System.Collections.Generic;

namespace Unity.Netcode
{
    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
    }

    public struct ClientRpcSendParams
    {
        public IReadOnlyList<ulong> TargetClientIds;
    }
}
