// Stand-in for the Unity engine (UnityEngine.Object, Instantiate, Destroy, FindObjectOfType): plain C#, enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null (==, !=,
    /// Equals and the bool conversion), as in Unity.
    /// </summary>
    public class Object
    {
        private static int sNextId;

        private readonly int mInstanceId;
        private string mName = "";
        internal bool mDestroyed;

        public Object()
        {
            mInstanceId = ++sNextId;
        }

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public override int GetHashCode() { return mInstanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public override bool Equals(object other)
        {
            return other == null ? mDestroyed : other is Object && this == (Object)other;
        }

        /// <summary>
        /// Deep clone of a GameObject's hierarchy (or of the hierarchy holding a component; the
        /// clone's matching component is returned). The clone is a scene root named "...(Clone)".
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// The clone becomes the last child of parent, keeping the original's local values.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        /// <summary>
        /// Takes effect at the end of the frame: OnDisable and OnDestroy run, the object leaves
        /// its parent, and from then on it compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.mDestroyed)
            {
                World.sToDestroy.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectOfType<T>(false);
        }

        /// <summary>
        /// Searches the scene only (never prefab assets); inactive objects only when asked.
        /// </summary>
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (GameObject go in World.AllObjects(includeInactive))
            {
                foreach (Component c in go.mComponents)
                {
                    if (!c.mDestroyed && c is T found)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Instantiate's deep copy. Components are created fresh (field initialisers run) and get
    /// every serialized field copied: references into the cloned hierarchy are remapped, other
    /// engine objects are shared, UnityEvents are fresh, serializable classes, arrays and lists
    /// are copied.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static T Clone<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (ReferenceEquals(original, null))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component)
            {
                source = ((Component)(Object)original).gameObject;
            }
            if (source == null)
            {
                // Assets are shared, never copied.
                return original;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";

            World.Place(clone, parent);
            if (setPose)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            World.ActivateIfLive(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = GameObject.CreateDetached(source.name);
            clone.tag = source.tag;
            clone.mActiveSelf = source.mActiveSelf;
            clone.transform.CopyPose(source.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.mComponents)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.mChildren)
            {
                if (!child.gameObject.mDestroyed)
                {
                    CloneTree(child.gameObject, map).transform.AttachRaw(clone.transform);
                }
            }
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is UnityEventBase)
            {
                return Activator.CreateInstance(t, true);
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            if (t.IsValueType || value is string)
            {
                // Structs are copied by boxing; only class instances need a deep copy.
                return value;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; ++i)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            ISerializationCallbackReceiver receiver = value as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
            object result = Serialization.CreateInstance(t);
            foreach (FieldInfo f in Serialization.Fields(t))
            {
                f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
            }
            receiver = result as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
            return result;
        }
    }

    /// <summary>
    /// Which fields the engine treats as serialized (Instantiate, placeholders, JsonUtility):
    /// instance fields that are public or [SerializeField], not [NonSerialized] or readonly, of a
    /// type Unity can serialize.
    /// </summary>
    internal static class Serialization
    {
        private static readonly Dictionary<Type, List<FieldInfo>> sFields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// Base class fields first; the engine's Object and Component levels are left out.
        /// </summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields;
            if (sFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && IsSerializableType(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            sFields[type] = fields;
            return fields;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType())
                    && IsSerializableType(t.GetElementType());
            }
            if (IsList(t))
            {
                Type item = t.GetGenericArguments()[0];
                return !item.IsArray && !IsList(item) && IsSerializableType(item);
            }
            if (t.IsInterface || t.IsAbstract || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)
                || (t.Namespace != null && t.Namespace.StartsWith("System")))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
