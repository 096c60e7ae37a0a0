// Stand-in for the Unity engine's Time: one frame is one fixed step of 0.02 s, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static float timeScale = 1f;
        public static int frameCount;

        internal static void ResetTime()
        {
            deltaTime = 0.02f;
            fixedDeltaTime = 0.02f;
            time = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
