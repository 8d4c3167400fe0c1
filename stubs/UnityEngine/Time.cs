// Stand-in for UnityEngine.Time. The clock is the host's: each EngineHost.Step(delta) advances it,
// so runs are repeatable; realtimeSinceStartup is the sum of the unscaled frame times.
namespace UnityEngine
{
    public static class Time
    {
        internal static float sTime;
        internal static float sDeltaTime;
        internal static float sUnscaledDeltaTime;
        internal static float sRealtime;
        internal static float sLevelLoadTime;
        internal static float sFixedTime;
        internal static int sFrameCount;
        internal static bool sInFixedStep;
        static float sTimeScale = 1f;
        static readonly float sFixedDeltaTime = 0.02f;

        /// <summary>Scaled time since the start, in seconds (in FixedUpdate: the fixed clock).</summary>
        public static float time { get { return sInFixedStep ? sFixedTime : sTime; } }

        /// <summary>Scaled frame time (in FixedUpdate: fixedDeltaTime).</summary>
        public static float deltaTime { get { return sInFixedStep ? sFixedDeltaTime : sDeltaTime; } }

        public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }

        /// <summary>Unscaled time since the start (the sum of the host's frame times).</summary>
        public static float realtimeSinceStartup { get { return sRealtime; } }

        public static float timeSinceLevelLoad { get { return sTime - sLevelLoadTime; } }

        public static int frameCount { get { return sFrameCount; } }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return sFixedDeltaTime; }
        }
    }
}
