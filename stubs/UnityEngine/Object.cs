// Stand-in for Unity's engine (UnityEngine.Object): names, Unity's null, Instantiate, Destroy and the scene search.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        [NonSerialized]
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static implicit operator bool(Object obj) { return !IsNull(obj); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, so a destroyed object's Equals(null) is false here,
        /// unlike Unity, whose Equals treats a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// Only a GameObject is accepted, and any other Object throws InvalidCastException on the
        /// cast, unlike Unity, which also clones a Component together with its GameObject.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Transform t = ((GameObject)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        /// <summary>Clones a GameObject with its children and components; references inside the original point at their clones.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneObject(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            Transform from = source.transform;
            Transform to = copy.transform;
            to.SetParentLocal(parent);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = copy;
            map[from] = to;
            foreach (Component component in source.components.ToList())
            {
                if (!(component is Transform))
                {
                    map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
                }
            }
            for (int i = 0; i < from.childCount; i++)
            {
                CloneObject(from.GetChild(i).gameObject, to, map);
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of script types are never copied, even when marked
                    // SerializeField, unlike Unity's clone; class instances that are not Objects,
                    // arrays or generic lists are shared with the original rather than copied.
                    if (field.IsNotSerialized || !(field.IsPublic || engineType))
                    {
                        continue;
                    }
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object clone;
                return map.TryGetValue(obj, out clone) ? clone : obj;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.pendingDestroy.Add(obj);
            }
        }

        /// <summary>
        /// Only components are searched, so passing typeof(GameObject) gives an empty array, unlike
        /// Unity, which returns the GameObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToList())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
                }
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }
    }
}
