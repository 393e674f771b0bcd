// Stand-in for the engine's clocks: game time scaled by timeScale, and real (unscaled) time.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup => unscaledTime;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        /// <summary>
        /// Clocks move only through this call; unlike Unity, deltaTime here has no maximumDeltaTime
        /// cap.
        /// </summary>
        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
