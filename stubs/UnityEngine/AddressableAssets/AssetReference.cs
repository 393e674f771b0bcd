// Stand-in for an addressable asset reference: a key only; nothing here loads it.
using System;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
    }
}
