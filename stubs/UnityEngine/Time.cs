// Stand-in for UnityEngine.Time (Unity engine): fixed frames of fixedDeltaTime, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private static double scaledTime, realTime;
        internal static bool inFixedStep;

        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;

        public static float deltaTime
        {
            // Outside fixed steps this stub gives fixedDeltaTime times timeScale, whereas Unity
            // gives the real frame time, scaled.
            get { return inFixedStep ? fixedDeltaTime : fixedDeltaTime * timeScale; }
        }

        public static float time
        {
            get { return (float)scaledTime; }
        }

        public static double timeAsDouble
        {
            get { return scaledTime; }
        }

        public static float unscaledTime
        {
            get { return (float)realTime; }
        }

        internal static void Advance()
        {
            scaledTime += fixedDeltaTime * timeScale;
            realTime += fixedDeltaTime;
        }

        internal static void ResetState()
        {
            scaledTime = realTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
            inFixedStep = false;
        }
    }
}
