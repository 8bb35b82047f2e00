// Stand-in for Unity's Time: game time that the headless player advances by a fixed step a frame.
namespace UnityEngine
{
    public static class Time
    {
        static float unscaled;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return unscaled; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// The raw step here, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = HeadlessPlayer.FrameTime;
        public static float fixedTime { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        /// <summary>
        /// Advanced only by frame steps, unlike Unity's real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        static float levelLoadTime;
        static double total, unscaledTotal;

        internal static void Reset()
        {
            time = 0; unscaled = 0; total = 0; unscaledTotal = 0; deltaTime = 0; unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; levelLoadTime = 0;
        }
        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTotal += step;
            unscaled = (float)unscaledTotal;
            // Not capped by maximumDeltaTime, unlike Unity.
            deltaTime = step * timeScale;
            total += deltaTime;
            time = (float)total;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
    }
}
