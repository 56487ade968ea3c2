// Stand-in for UnityEngine (the Unity engine, not available here): Time, advanced by EngineLoop one frame at a time.
namespace UnityEngine
{
    public class Time
    {
        private static float s_DeltaTime;

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float smoothDeltaTime { get; private set; }

        // The stand-in's clock is the loop's: real time is unscaled time.
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            s_DeltaTime = delta * timeScale;
            time += s_DeltaTime;
            smoothDeltaTime = frameCount == 1 ? s_DeltaTime : smoothDeltaTime + (s_DeltaTime - smoothDeltaTime) * 0.2f;
        }

        /// <summary>
        /// Only deltaTime switches for a fixed step, while Unity also makes time return fixedTime
        /// inside FixedUpdate.
        /// </summary>
        internal static void BeginFixedStep()
        {
            s_DeltaTime = fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            s_DeltaTime = unscaledDeltaTime * timeScale;
        }

        internal static void Reset()
        {
            time = 0f;
            s_DeltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            smoothDeltaTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
