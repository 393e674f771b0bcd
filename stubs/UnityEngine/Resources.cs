// Stand-in for the engine's Resources folder: Load returns what the host registered under the path.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out Object asset) ? asset as T : null;
    }
}
