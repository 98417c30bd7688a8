// Stand-in for Unity's engine (UnityEngine.RaycastHit).
namespace UnityEngine
{
    /// <summary>
    /// Unity's RaycastHit also gives the normal, transform and rigidbody; this stub holds only
    /// these three values.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }
}
