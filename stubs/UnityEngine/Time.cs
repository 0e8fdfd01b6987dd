// Stand-in for UnityEngine.Time (fixed 1/60 s frames) and Screen (size set by the host).
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
        public static float deltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
        public static float time { get { return (float)Engine.time; } }
    }

    public static class Screen
    {
        internal static int w = 720, h = 1280;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
    }
}
