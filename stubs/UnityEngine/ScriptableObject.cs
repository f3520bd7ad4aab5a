// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data asset shared by reference.
using System;

namespace UnityEngine
{
    /// <summary>A data asset: Instantiate makes a member-wise copy, references to it stay shared.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>Creates an asset of the type; its Awake and OnEnable run at once.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset._name = string.Empty;
            Host.Send(asset, "Awake");
            Host.Send(asset, "OnEnable");
            return asset;
        }
    }
}
