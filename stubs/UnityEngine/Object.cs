// Stand-in for the Unity engine (UnityEngine): the base of every engine object, with Instantiate, Destroy and the finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Base of everything the engine holds by reference: game objects, components and assets.</summary>
    public class Object
    {
        internal string _name = string.Empty;
        internal bool destroyed;

        /// <summary>The object's name; a component shares the name of its game object.</summary>
        public string name
        {
            get => NameHolder._name;
            set => NameHolder._name = value;
        }

        private Object NameHolder => this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject : this;

        #region Null semantics

        /// <summary>True when the object exists and has not been destroyed.</summary>
        public static implicit operator bool(Object obj) => !IsNull(obj);

        /// <summary>Compares by reference; a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        /// <summary>The negation of ==.</summary>
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Equal to the same object, or to null once destroyed.</summary>
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        /// <summary>The reference's hash.</summary>
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>The name and the type.</summary>
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

        #endregion

        #region Instantiate

        /// <summary>Copies an object: a game object with its children and components, a component's whole game object
        /// (returning the copy's matching component), or an asset (a member-wise copy).</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);

        /// <summary>Copies an object under a parent, keeping its local position.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);

        /// <summary>Copies an object and places it at a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, true, position, rotation);

        /// <summary>Copies an object under a parent and places it at a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, true, position, rotation);

        #endregion

        #region Destroy and find

        /// <summary>Destroys the object at the end of the frame: a game object with its children, a component alone.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Host.PendingDestroys.Add(obj);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        /// <summary>Keeps the object's root game object when another scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go)) go.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>The first object of the type on an active game object, in creation order; null when none.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every object of the type on active game objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Host.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) found.Add(self);
                foreach (Component c in go.components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        #endregion
    }

    /// <summary>The deep copy behind Instantiate, done as Unity's serializer would: public and [SerializeField] fields,
    /// with references into the copied tree pointed at the copies.</summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly HashSet<Type> CoreTypes = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
        };

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = (Object)MemberwiseCloneMethod.Invoke(original, null);
                asset._name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyObjects(source, null, map, pairs);
            root._name = source._name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                if (pair.Key is Behaviour from) ((Behaviour)pair.Value).enabledRaw = from.enabledRaw;
                CopyFields(pair.Key, pair.Value, map, 0);
            }

            if (!Object.IsNull(parent)) root.transform.SetParentCore(parent, false);
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            Host.RefreshTree(root);
            return map[original] as Object;
        }

        private static readonly MethodInfo MemberwiseCloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocalFrom(src.transform);
            if (parent != null) go.transform.SetParentCore(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform._children.ToArray())
                CopyObjects(child.gameObject, go.transform, map, pairs);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && !CoreTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    if (TryCopyValue(f.GetValue(from), map, depth, out object value)) f.SetValue(to, value);
                }
            }
        }

        /// <summary>Unity's rule for user scripts (public or [SerializeField], not readonly or [NonSerialized]);
        /// the engine's own types keep all their state.</summary>
        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.DeclaringType.Assembly == EngineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        /// <summary>Copies one value; false when Unity would not serialize it (the copy keeps what its constructor made).</summary>
        private static bool TryCopyValue(object value, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string) return true;
            if (value is Object obj)
            {
                if (map.TryGetValue(obj, out object mapped)) result = mapped;
                return true;
            }
            Type type = value.GetType();
            if (type.IsValueType) return true;
            if (value is Delegate || depth >= MaxDepth) return false;
            if (value is Array array)
            {
                Type element = type.GetElementType();
                if (array.Rank != 1 || typeof(Delegate).IsAssignableFrom(element)) return false;
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopyValue(array.GetValue(i), map, depth + 1, out object item)) copy.SetValue(item, i);
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0])) return false;
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                    copy.Add(TryCopyValue(element, map, depth + 1, out object item) ? item : null);
                result = copy;
                return true;
            }
            if (type.Assembly != EngineAssembly && (value is IEnumerable || !type.IsDefined(typeof(SerializableAttribute), false))) return false;
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, map, depth + 1);
            result = instance;
            return true;
        }
    }
}
