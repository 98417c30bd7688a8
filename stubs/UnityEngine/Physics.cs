// Stand-in for Unity's engine (UnityEngine.Physics): gravity, and rays against the bounding boxes of box and capsule colliders.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest active collider on a layer in the mask whose box, grown by radius, the ray enters.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider)))
            {
                // Unity tests each collider's exact shape; this stub tests the world-axis-aligned
                // box around its local box, so rotated boxes and capsules are hit near their
                // corners, and colliders without HalfExtents are never hit.
                Vector3? half = collider.HalfExtents;
                if (half == null || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 min = Vector3.one * float.MaxValue;
                Vector3 max = Vector3.one * float.MinValue;
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = new Vector3((corner & 1) == 0 ? -half.Value.x : half.Value.x, (corner & 2) == 0 ? -half.Value.y : half.Value.y, (corner & 4) == 0 ? -half.Value.z : half.Value.z);
                    Vector3 world = collider.transform.TransformPoint(local);
                    min = new Vector3(Math.Min(min.x, world.x), Math.Min(min.y, world.y), Math.Min(min.z, world.z));
                    max = new Vector3(Math.Max(max.x, world.x), Math.Max(max.y, world.y), Math.Max(max.z, world.z));
                }
                float distance = Enter(ray, min - Vector3.one * radius, max + Vector3.one * radius);
                if (distance >= 0f && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo.collider = collider;
                    hitInfo.distance = distance;
                    // With a nonzero radius Unity reports the contact on the collider's surface;
                    // here the point is where the ray enters the grown box.
                    hitInfo.point = ray.origin + ray.direction * distance;
                }
            }
            return found;
        }

        /// <summary>Where the ray enters the box, or -1 when it misses it or starts inside.</summary>
        private static float Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float enter = float.MinValue;
            float exit = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z };
            float[] high = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1E-09f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                    {
                        return -1f;
                    }
                    continue;
                }
                float a = (low[axis] - origin[axis]) / direction[axis];
                float b = (high[axis] - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            return enter <= exit && enter >= 0f ? enter : -1f;
        }
    }
}
