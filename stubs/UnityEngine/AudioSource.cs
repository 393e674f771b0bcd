// Stand-in for the engine's audio source: it keeps what it was told to play, and plays no sound.
using System.Collections.Generic;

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

        /// <summary>The clips played as one-shots, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void PlayOneShot(AudioClip oneShot)
        {
            if (isActiveAndEnabled) oneShots.Add(oneShot);
        }
    }
}
