// Stand-in for the engine's key codes (only the keys the scripts read).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
