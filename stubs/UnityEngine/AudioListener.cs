// Stand-in for the engine's audio listener: its enabled state and the global volume, no sound.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
