// Stand-in for Unity's engine (UnityEngine.Transform): the pose of an object, local and through its parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                SetParentLocal(value);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        internal void SetParentLocal(Transform value)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here, where Unity throws
        /// UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 scaled = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(scaled.x / localScale.x, scaled.y / localScale.y, scaled.z / localScale.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }
}
