// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    /// <summary>A part attached to a game object.</summary>
    public class Component : Object
    {
        /// <summary>The game object this component is attached to.</summary>
        public GameObject gameObject { get; internal set; }

        /// <summary>The game object's transform.</summary>
        public Transform transform => gameObject.transform;


        /// <summary>The first component of the type on the same object; null when none.</summary>
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The first component of the type on the object or its children (active ones unless includeInactive).</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        /// <summary>All components of the type on the object and its children (active ones unless includeInactive).</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>The first component of the type on the object or its parents.</summary>
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool enabledRaw = true;
        internal bool awoken;
        internal bool running;
        internal bool started;

        /// <summary>Enabled behaviours on active objects get Update; switching calls OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get => enabledRaw;
            set
            {
                if (enabledRaw == value) return;
                enabledRaw = value;
                Host.Refresh(this);
            }
        }

        /// <summary>Enabled, on an object active in the hierarchy, and OnEnable has run.</summary>
        public bool isActiveAndEnabled => running;
    }

    /// <summary>The base of the game's scripts: messages by name, coroutines and delayed calls.</summary>
    public class MonoBehaviour : Behaviour
    {
        #region Coroutines

        /// <summary>Starts a coroutine, running it to its first yield at once; null when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Host.Coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        /// <summary>Stops this behaviour's coroutine that runs the given enumerator.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Host.Coroutines.ToArray())
                if (ReferenceEquals(c.owner, this) && c.routine == routine) c.Stop();
        }

        /// <summary>Stops a coroutine of this behaviour.</summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this)) routine.Stop();
        }

        /// <summary>Stops every coroutine of this behaviour.</summary>
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.Coroutines.ToArray())
                if (ReferenceEquals(c.owner, this)) c.Stop();
        }

        #endregion

        #region Invoke

        /// <summary>Calls the named method of this behaviour after the given game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Host.Invokes.Add(new Host.PendingInvoke(this, methodName, Time.timeAsDouble + time, Time.frameCount));
        }

        /// <summary>Cancels every pending Invoke of this behaviour.</summary>
        public void CancelInvoke() => Host.Invokes.RemoveAll(i => ReferenceEquals(i.Owner, this));

        #endregion
    }
}
