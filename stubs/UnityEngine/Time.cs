// Stands in for Unity's UnityEngine.Time: frame time advanced by EngineLoop.Step. time/deltaTime are
// scaled by timeScale; inside FixedUpdate they answer the fixed step, as in Unity. realtimeSinceStartup
// counts the stepped (unscaled) time, so runs are repeatable.
namespace UnityEngine
{
    public class Time
    {
        static float s_Time;
        static float s_DeltaTime;
        static float s_UnscaledTime;
        static float s_UnscaledDeltaTime;
        static float s_FixedTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;
        static int s_FrameCount;

        public static float time { get { return EngineLoop.InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return EngineLoop.InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }

        internal static void BeginFrame(float unscaledDelta)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_UnscaledTime += unscaledDelta;
            // deltaTime is not capped here; Unity limits it to Time.maximumDeltaTime.
            s_DeltaTime = unscaledDelta * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void BeginFixedStep()
        {
            s_FixedTime += s_FixedDeltaTime;
        }

        internal static void ResetState()
        {
            s_Time = 0f;
            s_DeltaTime = 0f;
            s_UnscaledTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FixedTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
        }
    }
}
