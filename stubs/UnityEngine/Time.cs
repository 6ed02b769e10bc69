// Stand-in for UnityEngine.Time (Unity engine): deterministic clock advanced by EngineLoop.
namespace UnityEngine {
    public static class Time {
        static double s_time, s_unscaledTime;
        static float s_deltaTime, s_unscaledDeltaTime;
        internal static int s_frameCount;
        static float s_timeScale = 1f;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        /// <summary>
        /// Simulated unscaled step total, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        /// <summary>
        /// Read-only and tied to the loop step; Unity's is settable.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineLoop.FrameStep; } }
        public static int frameCount { get { return s_frameCount; } }

        public static float timeScale {
            get { return s_timeScale; }
            set { s_timeScale = value < 0 ? 0 : value; }
        }

        internal static bool Reached(float when) { return s_time >= when - 1e-4; }

        internal static void Reset() {
            s_time = s_unscaledTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0;
            s_frameCount = 0;
            s_timeScale = 1f;
        }

        internal static void Advance(float step) {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_deltaTime = step * s_timeScale;
            s_time += (double)step * s_timeScale;
            s_unscaledTime += step;
        }
    }
}
