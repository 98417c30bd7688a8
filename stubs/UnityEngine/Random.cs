// Stand-in for Unity's engine (UnityEngine.Random).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>Between min and max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * generator.Next(0, (1 << 24) + 1) / (1 << 24);
        }

        /// <summary>From min up to max, max excluded.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }
    }
}
