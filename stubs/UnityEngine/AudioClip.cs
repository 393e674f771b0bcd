// Stand-in for the engine's sound asset: a name only, no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }
}
