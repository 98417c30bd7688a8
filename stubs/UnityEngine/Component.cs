// Stand-in for Unity's engine (UnityEngine.Component): a part of a GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Collider collider { get { return owner.collider; } }
        public Renderer renderer { get { return owner.renderer; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }

        /// <summary>This object's and its active descendants' components of type T, this object's first.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform node, List<T> found) where T : Component
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(node.gameObject.components.OfType<T>().Where(c => !c.destroyed));
            for (int i = 0; i < node.childCount; i++)
            {
                Collect(node.GetChild(i), found);
            }
        }
    }
}
