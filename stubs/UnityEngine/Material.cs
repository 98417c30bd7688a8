// Stand-in for Unity's engine (UnityEngine.Material): a named placeholder; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }
}
