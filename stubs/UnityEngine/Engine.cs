// Stand-in for Unity's engine: the host side of the stand-in (the scene's objects, the frame loop, levels, quitting and reset). Unity's own player does this part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>Every live object of the scene, active or not.</summary>
        public static IList<GameObject> Objects { get { return objects.AsReadOnly(); } }

        public static void RegisterLevel(string name, Action build) { levels[name] = build; }

        internal static void LoadLevel(string name)
        {
            Action build;
            if (!levels.TryGetValue(name, out build))
            {
                throw new ArgumentException("Level '" + name + "' is not registered");
            }
            build();
        }

        /// <summary>One frame: pending Starts, FixedUpdate, the physics step, Update, LateUpdate, pending Destroys.</summary>
        public static void Frame()
        {
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
                {
                    behaviour.started = true;
                    startedAny = true;
                    Send(behaviour, "Start", null);
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, each step using
            // Time.fixedDeltaTime. Unity instead runs them zero or more times per frame to keep a
            // fixed rate against real time.
            Broadcast("FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                body.Step(Time.fixedDeltaTime);
            }
            Broadcast("Update");
            Broadcast("LateUpdate");
            FlushDestroys();
            Input.EndFrame();
        }

        /// <summary>As on closing the game: OnApplicationQuit on every running script.</summary>
        public static void Quit() { Broadcast("OnApplicationQuit"); }

        /// <summary>Clears the scene, the registered levels and the saved preferences, for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            pendingDestroy.Clear();
            levels.Clear();
            PlayerPrefs.DeleteAll();
            Input.Clear();
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToList().Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
            {
                Send(behaviour, message, null);
            }
        }

        /// <summary>Calls the most derived declaration of the message, whatever its access; an exception is logged and the frame goes on.</summary>
        internal static bool Send(MonoBehaviour behaviour, string message, object value)
        {
            Type type = behaviour.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Destroys what Destroy was called on: OnDestroy, then the object with its children, or the component alone.</summary>
        public static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed)
                {
                    continue;
                }
                GameObject go = obj as GameObject;
                if (go != null)
                {
                    DestroyObject(go);
                    go.transform.SetParentLocal(null);
                }
                else
                {
                    DestroyComponent((Component)obj);
                }
            }
        }

        private static void DestroyObject(GameObject go)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                DestroyObject(go.transform.GetChild(i).gameObject);
            }
            foreach (Component component in go.components.ToList())
            {
                DestroyComponent(component);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour)
            {
                Send((MonoBehaviour)component, "OnDestroy", null);
            }
            component.destroyed = true;
            if (!(component is Transform))
            {
                component.gameObject.components.Remove(component);
            }
        }
    }
}
