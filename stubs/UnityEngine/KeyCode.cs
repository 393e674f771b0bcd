// Stand-in for the engine's key codes (only the keys the scripts read, and a few a host presses).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274
    }
}
