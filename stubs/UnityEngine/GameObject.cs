// Stand-in for the Unity engine (UnityEngine): GameObject, the node of the scene tree that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object of the scene: a name, a tag, an active flag, a transform and components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;

        /// <summary>Creates an active root object.</summary>
        public GameObject(string name)
        {
            _name = name;
            transform = new RectTransform();
            Attach(transform);
            Host.Objects.Add(this);
            Host.Roots.Add(transform);
        }

        /// <summary>The object's transform (always a RectTransform in this stand-in).</summary>
        public Transform transform { get; }

        /// <summary>The object itself.</summary>
        public GameObject gameObject => this;

        /// <summary>The tag; "Untagged" unless set.</summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf { get; internal set; } = true;

        /// <summary>Active itself and all its parents.</summary>
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        /// <summary>Sets the active flag; the behaviours in the tree get Awake, OnEnable or OnDisable as the state changes.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            activeSelf = value;
            Host.RefreshTree(this);
        }

        /// <summary>The first active object with the tag, in creation order; null when none.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.Objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        #region Components

        /// <summary>Adds a component; on an object active in the hierarchy its Awake and OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component of the type (and first any component its [RequireComponent] asks for).</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is Behaviour behaviour) Host.Refresh(behaviour);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour) Host.Behaviours.Add(behaviour);
        }

        /// <summary>The first component of the type (classes or interfaces); null when none.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        /// <summary>The first component of the type; null when none.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>All components of the type.</summary>
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        /// <summary>The first component of the type on this object or its children, depth first; only active objects
        /// unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>All components of the type on this object and its children, depth first; only active objects unless
        /// includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) found.Add(t);
            foreach (Transform child in go.transform._children)
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>The first component of the type on this object or its parents, nearest first; null when none.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        #endregion
    }
}
