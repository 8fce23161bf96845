// Stand-in for the Unity engine's Time: simulated frame time advanced by the player loop (scaled and unscaled).
using System.Diagnostics;

namespace UnityEngine
{
    public partial class Time
    {
        static double s_realBase;
        static float s_time, s_unscaledTime, s_deltaTime, s_unscaledDeltaTime, s_levelLoadTime;
        static int s_frameCount;
        static readonly Stopwatch s_frameClock = Stopwatch.StartNew();

        public static float time { get { return s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return s_frameCount; } }
        public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
        // Simulated frame time plus the real time the frames took, so it also moves within a frame.
        public static float realtimeSinceStartup { get { return (float)realtimeSinceStartupAsDouble; } }
        public static double realtimeSinceStartupAsDouble { get { return s_realBase + s_frameClock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            s_frameCount++;
            s_unscaledDeltaTime = dt;
            s_unscaledTime += dt;
            s_realBase += dt + s_frameClock.Elapsed.TotalSeconds;
            s_frameClock.Restart();
            s_deltaTime = dt * timeScale;
            s_time += s_deltaTime;
        }
        internal static void LevelLoaded() { s_levelLoadTime = s_time; }
    }
}
