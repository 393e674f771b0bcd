// Stand-in for an addressable GameObject reference.
using System;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReferenceGameObject : AssetReference
    {
    }
}
