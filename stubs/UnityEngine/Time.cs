// Stand-in for UnityEngine.Time: a fixed 1/30 s per frame, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        const float Frame = 1f / 30f;
        internal static double now;
        static double unscaledNow;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return Frame * timeScale; } }
        /// <summary>
        /// Equal to the frame here; Unity's defaults to 0.02 s and can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Frame; } }
        public static float unscaledDeltaTime { get { return Frame; } }
        public static float time { get { return (float)now; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            now += timeScale / 30.0;
            unscaledNow += 1.0 / 30.0;
        }

        internal static void Reset()
        {
            frameCount = 0;
            now = 0;
            unscaledNow = 0;
            timeScale = 1f;
        }
    }
}
