// Stand-in for the Unity engine (UnityEngine.Sprite, Material, TextAsset, ScriptableObject, blank placeholders): plain C#, enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Art is not drawn here: a sprite is a name. Missing art is a blank sprite.
    /// </summary>
    public class Sprite : Object
    {
        public static Sprite Blank(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }

    public class Material : Object
    {
        public static Material Blank(string name)
        {
            Material material = new Material();
            material.name = name;
            return material;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>
    /// A data asset. Resources.Load fills one from JSON.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    /// <summary>
    /// Blank placeholders for references nobody set: each null serialized field (public or
    /// [SerializeField], not [HideInInspector]) of a Component or GameObject type gets a child
    /// named after the field holding that component (the child itself for GameObject); Sprite and
    /// Material fields get blank assets named after the field. Arrays and lists are left alone,
    /// as are fields of the component's own type, abstract types and singletons (types derived
    /// from SingletonMono`1 or SingletonUI`1, which exist once in the scene).
    /// </summary>
    internal static class Placeholders
    {
        private const int MaxDepth = 4;

        /// <summary>
        /// Before the scene starts: every component of every scene object, active or not.
        /// </summary>
        internal static void FillScene()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in World.AllObjects(true))
            {
                all.AddRange(go.mComponents);
            }
            foreach (Component c in all)
            {
                Fill(c, 0);
            }
        }

        internal static void Fill(Component c, int depth)
        {
            if (depth > MaxDepth || c is Transform)
            {
                return;
            }
            Type own = c.GetType();
            foreach (FieldInfo f in Serialization.Fields(own))
            {
                Type t = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(t) || f.IsDefined(typeof(HideInInspector), true)
                    || !ReferenceEquals(f.GetValue(c), null))
                {
                    continue;
                }
                if (t == typeof(Sprite))
                {
                    f.SetValue(c, Sprite.Blank(f.Name));
                }
                else if (t == typeof(Material))
                {
                    f.SetValue(c, Material.Blank(f.Name));
                }
                else if (t == typeof(GameObject))
                {
                    f.SetValue(c, MakeChild(c, f.Name, null, depth));
                }
                else if (typeof(Component).IsAssignableFrom(t) && CanFill(t, own))
                {
                    f.SetValue(c, MakeChild(c, f.Name, t, depth));
                }
            }
        }

        private static bool CanFill(Type t, Type own)
        {
            if (t.IsAbstract || t == own || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
            {
                return false;
            }
            for (Type b = t; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && (b.Name == "SingletonMono`1" || b.Name == "SingletonUI`1"))
                {
                    return false;
                }
            }
            return true;
        }

        private static Object MakeChild(Component owner, string name, Type type, int depth)
        {
            GameObject child = GameObject.CreateDetached(name);
            Object result = child;
            if (type != null)
            {
                result = child.AddComponent(type);
            }
            foreach (Component c in child.mComponents.ToArray())
            {
                Fill(c, depth + 1);
            }
            World.Place(child, owner.transform);
            World.ActivateIfLive(child);
            return result;
        }
    }
}
