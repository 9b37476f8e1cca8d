// Stand-in for Unity's engine: GameObject, its components, activation, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keepOnLoad;
        internal bool isTemplate;
        Transform transformField;

        /// <summary>
        /// This is a plain field that takes any string. Unity's tag is a property, and setting it
        /// to a tag that is not defined throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isTemplate = Host.BuildingTemplate;
            transformField = new Transform();
            Attach(transformField, false);
            Host.Register(this);
        }

        public Transform transform { get { return transformField; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField) return false;
                Transform p = transformField.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>The Unity 4 property: reads whether the object is active in the scene, writes as SetActive.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive) Host.Awaken(this);
            else if (wasActive && !nowActive) Host.Deactivate(this);
        }

        internal void Attach(Component c, bool lifecycle)
        {
            c.gameObjectField = this;
            components.Add(c);
            Object.FillSerialized(c, 0);
            if (lifecycle) Host.Added(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c, true);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        /// <summary>Calls the named method on every script of this object that has it, as Unity's SendMessage.</summary>
        public void SendMessage(string methodName, params object[] args)
        {
            if (!activeInHierarchy) return;
            // When no script has the method, Host.Call's false result is ignored and nothing is
            // logged. Unity's SendMessage, with its default option of requiring a receiver, logs a
            // "has no receiver" error.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Host.Call(c, methodName, args);
        }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            // Only whole names are compared here, so a name with '/' never matches a child. Unity
            // reads such a name as a path through the hierarchy.
            foreach (GameObject go in Host.SceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            // A tag that is not defined yields an empty array in this stub. Unity throws for an
            // undefined tag.
            foreach (GameObject go in Host.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
