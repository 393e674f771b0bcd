// Stand-in for the engine's data asset base class.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)System.Activator.CreateInstance(typeof(T), true);
            Serializer.FillDefaults(asset);
            return asset;
        }
    }
}
