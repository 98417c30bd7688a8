// Stand-in for Unity's engine (UnityEngine.Application): the Assets folder, set by the host, and levels the host registered with Engine.
namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath = string.Empty;

        public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name); }
    }
}
