using UnityEngine;

/// <summary>
/// Base of the game's managers: the live component of type T is reachable through the static
/// Instance (and its lower-case twin instance) once its Awake has run.
/// </summary>
public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// The registered component, or null when none is alive.
    /// </summary>
    public static T instance;

    /// <summary>
    /// The registered component, or null when none is alive.
    /// </summary>
    public static T Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Registers this component as the instance, then calls OnAwake.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this as T;
        OnAwake();
    }

    /// <summary>
    /// Called by Awake after the instance is registered.
    /// </summary>
    protected virtual void OnAwake()
    {
    }

    /// <summary>
    /// Clears the instance if it is this component.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            instance = null;
        }
    }
}
