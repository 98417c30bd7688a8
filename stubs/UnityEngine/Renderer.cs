// Stand-in for Unity's engine (UnityEngine.Renderer): nothing is drawn; it holds what would be.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
}
