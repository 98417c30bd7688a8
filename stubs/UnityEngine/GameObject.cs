// Stand-in for Unity's engine (UnityEngine.GameObject): components, activity, layer and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// GameObject.SetActive here only stores the flag, and Unity's OnEnable and OnDisable messages
    /// are never sent, unlike Unity, which runs them when activity changes.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public void SetActive(bool value) { active = value; }

        internal Component Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        /// <summary>Null public List fields start empty, as Unity's serializer leaves them.</summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(component) == null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>Calls the method on every MonoBehaviour of this object that has it, with value as its argument when it takes one.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Send(behaviour, methodName, value);
            }
            if (!received)
            {
                // Unity reports a missing receiver as an error, but this stub writes an ordinary
                // log line.
                Debug.Log(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }
    }
}
