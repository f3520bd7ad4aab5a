// Stand-in for the Unity engine (UnityEngine): the attributes the scripts put on their classes and fields.
using System;

namespace UnityEngine
{
    /// <summary>Marks a non-public field as serialized: Instantiate copies it like a public field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>A heading shown above fields in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>The heading text.</summary>
        public readonly string header;

        /// <summary>Creates the heading.</summary>
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>Lists a ScriptableObject type in the editor's create menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        /// <summary>Default file name of a new asset.</summary>
        public string fileName { get; set; }

        /// <summary>Path of the menu entry.</summary>
        public string menuName { get; set; }
    }

    /// <summary>Components that AddComponent adds first when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The required component type.</summary>
        public Type m_Type0;

        /// <summary>Requires one component type.</summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
