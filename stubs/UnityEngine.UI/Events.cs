// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems): callbacks, events and pointer interfaces.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A callback with two arguments.</summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// An event without arguments: listeners are called in the order they were added.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction call) => _listeners.Add(call);

        /// <summary>Removes every registration of a listener.</summary>
        public void RemoveListener(UnityAction call) => _listeners.RemoveAll(l => l.Equals(call));

        /// <summary>Removes all listeners.</summary>
        public void RemoveAllListeners() => _listeners.Clear();

        /// <summary>Number of listeners (the stand-in's own count).</summary>
        public int ListenerCount => _listeners.Count;

        /// <summary>Calls every listener that was registered when the call began.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }

    /// <summary>
    /// An event with one argument: listeners are called in the order they were added.
    /// </summary>
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        /// <summary>Removes every registration of a listener.</summary>
        public void RemoveListener(UnityAction<T0> call) => _listeners.RemoveAll(l => l.Equals(call));

        /// <summary>Removes all listeners.</summary>
        public void RemoveAllListeners() => _listeners.Clear();

        /// <summary>Number of listeners (the stand-in's own count).</summary>
        public int ListenerCount => _listeners.Count;

        /// <summary>Calls every listener that was registered when the call began.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Whether the component is enabled and its object active in the hierarchy.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// Data about a pointer (touch or mouse) event.
    /// </summary>
    public class PointerEventData
    {
        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// Receives the release of a pointer that was pressed on the object.
    /// </summary>
    public interface IPointerUpHandler
    {
        /// <summary>Called when the pointer is released.</summary>
        void OnPointerUp(PointerEventData eventData);
    }
}
