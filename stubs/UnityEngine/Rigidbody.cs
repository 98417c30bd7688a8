// Stand-in for Unity's engine (UnityEngine.Rigidbody): a body the physics step moves; no collisions.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public Vector3 velocity;
        private Vector3 angularVelocity;
        /// <summary>Local, from the transform's position and rotation.</summary>
        public Vector3 centerOfMass;
        /// <summary>
        /// centerOfMass and inertiaTensor keep whatever is set here, unlike Unity, which derives
        /// both from the attached colliders until a script sets them.
        /// </summary>
        public Vector3 inertiaTensor = Vector3.one;
        public Quaternion inertiaTensorRotation = Quaternion.identity;
        private Vector3 force;
        private Vector3 torque;

        private Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Any mode other than Impulse is added to the force and divided by mass over the step,
            // unlike Unity, where Acceleration and VelocityChange ignore mass.
            if (mode == ForceMode.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        /// <summary>The force, and its torque about the world centre of mass.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            this.force += force;
            torque += Vector3.Cross(position - worldCenterOfMass, force);
        }

        internal void Step(float dt)
        {
            Vector3 center = worldCenterOfMass;
            velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);

            Quaternion axes = transform.rotation * inertiaTensorRotation;
            Vector3 localTorque = Quaternion.Inverse(axes) * torque;
            Vector3 localAcceleration = new Vector3(Divide(localTorque.x, inertiaTensor.x), Divide(localTorque.y, inertiaTensor.y), Divide(localTorque.z, inertiaTensor.z));
            angularVelocity += axes * localAcceleration * dt;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > 7f)
            {
                angularVelocity = angularVelocity.normalized * 7f;
            }

            float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
            }
            transform.position = center + velocity * dt - transform.rotation * centerOfMass;
            force = Vector3.zero;
            torque = Vector3.zero;
        }

        private static float Divide(float value, float by)
        {
            return by > 0f ? value / by : 0f;
        }
    }
}
