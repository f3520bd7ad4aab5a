// Stand-in for the Unity engine (UnityEngine): the player loop that Unity runs (the stand-in's own Host), and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The stand-in's own entry (not Unity's): runs frames, holds the scene's objects, delivers messages.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Transform> Roots = new List<Transform>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        internal static readonly List<Object> PendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised once at the end of each frame, after the frame's destroys.</summary>
        public static event Action EndOfFrame;

        /// <summary>Exceptions thrown by the scripts' messages, coroutines and Invokes (logged and survived, as Unity
        /// does); cleared by Reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        #region Frame

        /// <summary>Runs one frame: advances Time, calls pending Start, Update, resumes due coroutines and Invokes,
        /// LateUpdate, then does the frame's destroys and raises EndOfFrame.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Behaviour[] behaviours = Behaviours.ToArray();
            foreach (Behaviour b in behaviours)
            {
                if (b.destroyed || !b.running || b.started) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            foreach (Behaviour b in behaviours)
                if (!b.destroyed && b.running && b.started) Send(b, "Update");

            foreach (Coroutine c in Coroutines.ToArray()) c.Tick();
            foreach (PendingInvoke invoke in Invokes.Where(i => i.Due).OrderBy(i => i.At).ToArray())
            {
                if (!Invokes.Remove(invoke) || invoke.Owner.destroyed) continue;
                if (Message(invoke.Owner.GetType(), invoke.Method) == null)
                    Debug.LogError("Trying to Invoke method: " + invoke.Owner.GetType().Name + "." + invoke.Method + " couldn't be called.");
                else Send(invoke.Owner, invoke.Method);
            }

            foreach (Behaviour b in Behaviours.ToArray())
                if (!b.destroyed && b.running && b.started) Send(b, "LateUpdate");
            EndFrame();
        }

        /// <summary>Does the pending destroys and scene load, then raises EndOfFrame.</summary>
        private static void EndFrame()
        {
            while (PendingDestroys.Count > 0)
            {
                Object[] batch = PendingDestroys.ToArray();
                PendingDestroys.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            SceneManager.LoadPending();
            Action handlers = EndOfFrame;
            if (handlers == null) return;
            try
            {
                handlers();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>Destroys every object (those kept across scenes too), drops coroutines, Invokes, EndOfFrame and
        /// sceneLoaded subscribers and the quit request, re-reads PlayerPrefs on next use, and resets Time: a fresh
        /// engine for the next scene.</summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && Roots.Count > 0; pass++)
                foreach (Transform root in Roots.ToArray()) DestroyNow(root.gameObject);
            foreach (GameObject left in Objects)
            {
                left.destroyed = true;
                foreach (Component c in left.components) c.destroyed = true;
            }
            Objects.Clear();
            Roots.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            PendingDestroys.Clear();
            EndOfFrame = null;
            SceneManager.ResetScenes();
            Time.ResetTime();
            Application.QuitRequested = false;
            PlayerPrefs.Reload();
            Exceptions.Clear();
        }

        /// <summary>Ends the app as Unity does when it quits: sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in Behaviours.ToArray())
                if (!b.destroyed && b.awoken) Send(b, "OnApplicationQuit");
        }

        #endregion

        #region Lifecycle

        /// <summary>Brings a behaviour's messages in line with its state: Awake the first time its object is active,
        /// OnEnable/OnDisable as "enabled and active" changes; an inactive object's coroutines stop.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed) return;
                active = b.gameObject.activeInHierarchy;
            }
            bool run = active && b.enabledRaw;
            if (run && !b.running)
            {
                b.running = true;
                Send(b, "OnEnable");
            }
            else if (!run && b.running)
            {
                b.running = false;
                Send(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        /// <summary>Refreshes every behaviour of an object and its children, parents first.</summary>
        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) Refresh(b);
            foreach (Transform child in go.transform._children.ToArray())
                RefreshTree(child.gameObject);
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy (for behaviours that were awake), then the object is null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                var behaviours = tree.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
                foreach (Behaviour b in behaviours) Disable(b);
                foreach (Behaviour b in behaviours)
                    if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
                if (go.destroyed) return;
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b)
                {
                    Disable(b);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                Forget(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform._children) CollectTree(child.gameObject, tree);
        }

        private static void Disable(Behaviour b)
        {
            if (!b.running) return;
            b.running = false;
            Send(b, "OnDisable");
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is not Behaviour b) return;
            Behaviours.Remove(b);
            foreach (Coroutine co in Coroutines.ToArray())
                if (ReferenceEquals(co.owner, b)) co.Stop();
            Invokes.RemoveAll(i => ReferenceEquals(i.Owner, b));
        }

        #endregion

        #region Messages

        /// <summary>Calls the parameterless method of that name (any access, most derived first); returns its result.</summary>
        internal static object Send(Object target, string message)
        {
            MethodInfo method = Message(target.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (MessageCache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return MessageCache[(type, name)] = found;
        }

        /// <summary>Logs a script's exception and keeps it in Exceptions.</summary>
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal sealed class PendingInvoke
        {
            internal readonly MonoBehaviour Owner;
            internal readonly string Method;
            internal readonly double At;
            private readonly int _frame;

            internal PendingInvoke(MonoBehaviour owner, string method, double at, int frame)
            {
                Owner = owner;
                Method = method;
                At = at;
                _frame = frame;
            }

            internal bool Due => Time.frameCount > _frame && Time.timeAsDouble + 1e-6 >= At;
        }

        #endregion
    }

    /// <summary>Game time, advanced by Host.RunFrame.</summary>
    public static class Time
    {
        /// <summary>Seconds of game time since the last Reset, as a double.</summary>
        public static double timeAsDouble { get; private set; }

        /// <summary>The game time the current frame advanced by (scaled by timeScale).</summary>
        public static float deltaTime { get; private set; }

        /// <summary>The real time the current frame advanced by.</summary>
        public static float unscaledDeltaTime { get; private set; }

        /// <summary>The factor from real to game time; 1 by default.</summary>
        public static float timeScale { get; set; } = 1f;

        /// <summary>The number of frames begun since the last Reset.</summary>
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            timeAsDouble += deltaTime;
        }

        internal static void ResetTime()
        {
            timeAsDouble = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
