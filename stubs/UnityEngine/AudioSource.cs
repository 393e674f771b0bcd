// Stand-in for the engine's audio source: it keeps what it was told to play, and plays no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }
}
