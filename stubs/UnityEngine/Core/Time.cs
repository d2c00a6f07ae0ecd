// Stand-in for the engine's clock (UnityEngine.Time), simulated from the host's frame deltas.
namespace UnityEngine
{
    /// <summary>Frame time, advanced by <see cref="EngineHost.RunFrame"/>. Inside FixedUpdate, time and deltaTime are the fixed-step values.</summary>
    public static class Time
    {
        static double s_Time;
        static float s_DeltaTime;
        static double s_FixedTime;
        static double s_UnscaledTime;
        internal static bool inFixedStep;

        public static float time => (float)(inFixedStep ? s_FixedTime : s_Time);

        public static float deltaTime => inFixedStep ? fixedDeltaTime : s_DeltaTime;

        public static float smoothDeltaTime => s_DeltaTime;

        public static float unscaledTime => (float)s_UnscaledTime;

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup => unscaledTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_UnscaledTime = 0d;
            s_DeltaTime = unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            inFixedStep = false;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = dt * timeScale;
            s_Time += s_DeltaTime;
        }

        /// <summary>Moves the fixed clock one step if it is behind the frame clock; false when caught up.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + 1e-6)
            {
                return false;
            }
            s_FixedTime += fixedDeltaTime;
            return true;
        }
    }
}
