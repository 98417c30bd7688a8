// Stand-in for Unity's engine (UnityEngine.Vector3): the vector members the scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1E-05f ? this / m : zero;
            }
        }

        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        /// <summary>Degrees between the two directions; a zero vector counts as 90 degrees off.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            // A zero vector normalizes to zero here, so the dot is 0 and this returns 90 degrees.
            // Unity's Vector3.Angle returns 0 when either length is near zero.
            return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
        }

        private static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 gap = target - current;
            float distance = gap.magnitude;
            return distance <= maxDistanceDelta || distance == 0f ? target : current + gap / distance * maxDistanceDelta;
        }

        /// <summary>Turns current toward target by at most maxRadiansDelta and changes its length by at most maxMagnitudeDelta.</summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float currentLength = current.magnitude;
            float targetLength = target.magnitude;
            if (currentLength < 1E-05f || targetLength < 1E-05f)
            {
                return MoveTowards(current, target, maxMagnitudeDelta);
            }
            float angle = Angle(current, target) * Mathf.Deg2Rad;
            float step = Math.Min(angle, maxRadiansDelta);
            Vector3 axis = Cross(current, target);
            if (axis.magnitude < 1E-06f)
            {
                axis = Cross(current, Math.Abs(current.normalized.y) < 0.99f ? up : right);
            }
            Vector3 direction = Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * current.normalized;
            float length = currentLength + Mathf.Clamp(targetLength - currentLength, -maxMagnitudeDelta, maxMagnitudeDelta);
            return direction * length;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1E-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        /// <summary>
        /// In this stub, Equals goes through the tolerant ==, so vectors whose difference has a
        /// squared length under 1E-10 are equal. Unity's Equals compares the three components
        /// exactly.
        /// </summary>
        public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }
}
