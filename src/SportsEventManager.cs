using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes game events to the observers registered for them. The static calls use the live
/// instance in the scene.
/// </summary>
public class SportsEventManager : SingletonBase<SportsEventManager>
{
    /// <summary>
    /// One registration: who registered, what to call and for which event.
    /// </summary>
    public class GenericObserver
    {
        /// <summary>
        /// Names the registering class, for the log.
        /// </summary>
        public Func<string> Owner { get; private set; }

        /// <summary>
        /// Called with each event of EventType.
        /// </summary>
        public Action<SportsEvent> Callback { get; private set; }

        /// <summary>
        /// The event type observed.
        /// </summary>
        public SportsEvents EventType { get; private set; }

        /// <summary>
        /// An observer of one event type.
        /// </summary>
        public GenericObserver(Func<string> owner, Action<SportsEvent> callback, SportsEvents eventType)
        {
            Owner = owner;
            Callback = callback;
            EventType = eventType;
        }

        /// <summary>
        /// "Owner:EventType".
        /// </summary>
        public override string ToString()
        {
            return (Owner != null ? Owner() : "?") + ":" + EventType;
        }
    }

    private readonly Dictionary<SportsEvents, List<GenericObserver>> _observers = new Dictionary<SportsEvents, List<GenericObserver>>();

    /// <summary>
    /// Registers a callback for an event type; returns the observer to remove it with later, or
    /// null when no manager is in the scene.
    /// </summary>
    public static GenericObserver AddObserver(Func<string> owner, Action<SportsEvent> callback, SportsEvents eventType)
    {
        SportsEventManager manager = Instance;
        if (manager == null)
        {
            Debug.LogWarning("SportsEventManager: no instance, observer " + eventType + " not added");
            return null;
        }
        GenericObserver observer = new GenericObserver(owner, callback, eventType);
        List<GenericObserver> list;
        if (!manager._observers.TryGetValue(eventType, out list))
        {
            list = new List<GenericObserver>();
            manager._observers[eventType] = list;
        }
        list.Add(observer);
        return observer;
    }

    /// <summary>
    /// Removes an observer from the given event type.
    /// </summary>
    public static void RemoveObserver(GenericObserver observer, SportsEvents eventType)
    {
        SportsEventManager manager = Instance;
        if (manager == null || observer == null)
        {
            return;
        }
        List<GenericObserver> list;
        if (!manager._observers.TryGetValue(eventType, out list) || !list.Remove(observer))
        {
            Debug.LogWarning("SportsEventManager: observer " + observer + " is not registered for " + eventType);
        }
    }

    /// <summary>
    /// Removes an observer from the event type with this name.
    /// </summary>
    public static void RemoveObserver(GenericObserver observer, string eventName)
    {
        SportsEvents eventType;
        if (Enum.TryParse(eventName, out eventType))
        {
            RemoveObserver(observer, eventType);
        }
        else
        {
            Debug.LogWarning("SportsEventManager: unknown event " + eventName);
        }
    }

    /// <summary>
    /// Calls every observer of the event type with the payload. An observer that a handler adds
    /// is called from the next event on; one that a handler removes is not called again.
    /// </summary>
    public static void AddSportsEvent(SportsEvents eventType, object eventObject = null)
    {
        SportsEventManager manager = Instance;
        if (manager == null)
        {
            Debug.LogWarning("SportsEventManager: no instance, event " + eventType + " dropped");
            return;
        }
        List<GenericObserver> list;
        if (!manager._observers.TryGetValue(eventType, out list))
        {
            return;
        }
        SportsEvent sportsEvent = new SportsEvent(eventType, eventObject);
        foreach (GenericObserver observer in list.ToArray())
        {
            if (list.Contains(observer))
            {
                observer.Callback(sportsEvent);
            }
        }
    }
}
