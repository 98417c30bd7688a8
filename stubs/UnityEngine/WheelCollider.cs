// Stand-in for Unity's engine (UnityEngine.WheelCollider): holds the brake torque; nothing rolls.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        public float brakeTorque;
    }
}
