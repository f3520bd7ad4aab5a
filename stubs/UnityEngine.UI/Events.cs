// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems): callbacks, events and pointer interfaces.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();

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

        /// <summary>Calls every listener that was registered when the call began.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Data about a pointer (touch or mouse) event; the stand-in has no pointer, so it carries nothing.
    /// </summary>
    public class PointerEventData
    {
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
