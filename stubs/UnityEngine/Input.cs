// Stand-in for the engine's input: GetKeyDown answers the keys the host pressed for this frame.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }
}
