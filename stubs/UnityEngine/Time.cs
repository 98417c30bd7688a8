// Stand-in for Unity's engine (UnityEngine.Time): every frame is one fixed step of 0.02 s.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }
}
