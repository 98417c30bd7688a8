// Stand-in for Unity's engine (UnityEngine.Screen): the window's size in pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }
}
