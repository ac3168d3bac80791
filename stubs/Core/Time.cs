// Stand-in for the engine's clock, UnityEngine.Time: the host's frames are 1/60 s of real time.
namespace UnityEngine
{
    public static class Time
    {
        internal static float timeNow;
        internal static float deltaNow;
        internal static float unscaledDelta;
        internal static float realtime;
        internal static float scale = 1f;
        internal static int frame;

        // Scaled seconds since the start; inside FixedUpdate the time of that fixed step.
        public static float time => timeNow;

        // Scaled seconds of this frame; 0.02 inside FixedUpdate.
        public static float deltaTime => deltaNow;

        public static float fixedDeltaTime => EngineCore.FixedStep;

        public static float unscaledDeltaTime => unscaledDelta;

        public static float realtimeSinceStartup => realtime;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            timeNow = 0f;
            deltaNow = 0f;
            unscaledDelta = 0f;
            realtime = 0f;
            scale = 1f;
            frame = 0;
        }
    }
}
