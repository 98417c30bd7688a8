// Stand-in for Unity's engine (UnityEngine.BoxCollider).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3? HalfExtents { get { return size / 2f; } }
    }
}
