// Stand-in for the networking library's client call marker; in one process the method runs where
// it is called.
using System;

namespace Unity.Netcode
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }
}
