// Stand-in for Unity's engine (UnityEngine.CapsuleCollider): a capsule along its local y axis.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3? HalfExtents { get { return new Vector3(radius, Mathf.Max(radius, height / 2f), radius); } }
    }
}
