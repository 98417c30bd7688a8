// Stand-in for Unity's engine (UnityEngine.Collider): a shape rays can hit; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>Half the size of the shape's box in local space; a shape rays don't hit has none.</summary>
        internal virtual Vector3? HalfExtents { get { return null; } }
    }
}
