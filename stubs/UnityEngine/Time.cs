// Stand-in for the Unity 4 engine: Time, advanced by the host's step each frame.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Same as time in this stub; Unity gives the time the latest fixed step started.
        /// </summary>
        public static float fixedTime { get { return time; } }
        private static float s_levelLoadTime;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            // Advances by the host's step, not by real elapsed time as in Unity.
            realtimeSinceStartup += step;
            deltaTime = step * s_timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            s_levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            s_timeScale = 1f;
            s_levelLoadTime = 0f;
        }
    }
}
