// Stand-in for the Unity engine (UnityEngine.Resources and its JSON prefab loader): plain C#, enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.json (TextAsset also .txt
    /// and .csv) and returns the same object for the same path until EngineHost.Reset.
    /// Prefabs are assets: outside the scene, no life cycle until instantiated. A Sprite or
    /// Material without a file is a blank one named after the last path segment.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = (prefab ? "prefab" : type.FullName) + ":" + path;
            Object asset;
            if (!sCache.TryGetValue(key, out asset))
            {
                asset = prefab ? LoadPrefab(path) : LoadAsset(path, type);
                if (asset == null)
                {
                    // Unity's Resources.Load returns null for a missing asset without logging
                    // anything, while this stub also writes a warning; misses are not cached, so
                    // each repeated miss checks the disk and warns again.
                    Debug.LogWarning("Resources.Load: nothing at " + path + " for " + type.Name);
                    return null;
                }
                sCache[key] = asset;
            }
            if (prefab && type != typeof(GameObject))
            {
                return ((GameObject)asset).GetComponent(type);
            }
            return asset;
        }

        internal static void ClearCache()
        {
            sCache.Clear();
        }

        private static string FileOf(string path, string extension)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
            return File.Exists(file) ? file : null;
        }

        private static string LastSegment(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        private static GameObject LoadPrefab(string path)
        {
            string file = FileOf(path, ".json");
            if (file == null)
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), JsonData.Options))
            {
                return new PrefabBuilder(path).Build(doc.RootElement, LastSegment(path));
            }
        }

        private static Object LoadAsset(string path, Type type)
        {
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                string textFile = FileOf(path, ".json") ?? FileOf(path, ".txt") ?? FileOf(path, ".csv");
                if (textFile == null)
                {
                    return null;
                }
                TextAsset text = new TextAsset(File.ReadAllText(textFile));
                text.name = LastSegment(path);
                return text;
            }
            string file = FileOf(path, ".json");
            if (file == null)
            {
                // A Sprite or Material with no file yields a blank asset here, whereas Unity's
                // Resources.Load returns null when nothing is at the path, so a missing file is
                // not signalled by null for these types.
                if (type == typeof(Sprite))
                {
                    return Sprite.Blank(LastSegment(path));
                }
                if (type == typeof(Material))
                {
                    return Material.Blank(LastSegment(path));
                }
                return null;
            }
            if (type.IsAbstract)
            {
                return null;
            }
            Object asset = (Object)Serialization.CreateInstance(type);
            asset.name = LastSegment(path);
            JsonReadContext ctx = new JsonReadContext();
            ctx.Loose = true;
            ctx.Source = path;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), JsonData.Options))
            {
                JsonData.Populate(asset, doc.RootElement, ctx);
            }
            return asset;
        }
    }

    /// <summary>
    /// Builds a prefab asset from
    /// {"components": {"TypeName": {fields}}, "children": {"Name": {...}}, "tag": "...",
    /// "active": true, "position": [x,y,z], "scale": [x,y,z], "euler": [x,y,z], "size": [w,h]}.
    /// The tree comes first, then the fields (paths "A/B" inside the prefab are created when
    /// missing), then the blank placeholders.
    /// </summary>
    internal sealed class PrefabBuilder
    {
        private static Dictionary<string, Type> sComponentTypes;

        private readonly JsonReadContext mContext = new JsonReadContext();
        private readonly List<KeyValuePair<Component, JsonElement>> mFields = new List<KeyValuePair<Component, JsonElement>>();
        private GameObject mRoot;

        internal PrefabBuilder(string path)
        {
            mContext.Loose = true;
            mContext.Prefab = this;
            mContext.Source = path;
        }

        internal GameObject Build(JsonElement json, string name)
        {
            mRoot = BuildNode(json, name, null);
            foreach (KeyValuePair<Component, JsonElement> pair in mFields)
            {
                JsonData.Populate(pair.Key, pair.Value, mContext);
            }
            List<Component> all = new List<Component>();
            Collect(mRoot, all);
            foreach (Component c in all)
            {
                Placeholders.Fill(c, 0);
            }
            return mRoot;
        }

        private static void Collect(GameObject go, List<Component> all)
        {
            all.AddRange(go.mComponents);
            foreach (Transform child in go.transform.mChildren)
            {
                Collect(child.gameObject, all);
            }
        }

        private GameObject BuildNode(JsonElement json, string name, Transform parent)
        {
            GameObject go = GameObject.CreateDetached(name);
            go.transform.AttachRaw(parent);
            foreach (JsonProperty p in json.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "components":
                        foreach (JsonProperty entry in p.Value.EnumerateObject())
                        {
                            AddComponent(go, entry);
                        }
                        break;
                    case "children":
                        foreach (JsonProperty child in p.Value.EnumerateObject())
                        {
                            BuildNode(child.Value, child.Name, go.transform);
                        }
                        break;
                    case "tag":
                        go.tag = p.Value.GetString();
                        break;
                    case "active":
                        go.mActiveSelf = p.Value.GetBoolean();
                        break;
                    case "position":
                        go.transform.localPosition = ReadVector(p.Value);
                        break;
                    case "scale":
                        go.transform.localScale = ReadVector(p.Value);
                        break;
                    case "euler":
                        go.transform.localEulerAngles = ReadVector(p.Value);
                        break;
                    case "size":
                        ((RectTransform)go.transform).sizeDelta = ReadVector(p.Value);
                        break;
                    default:
                        JsonData.Warn(mContext, "unknown key " + p.Name + " on " + name);
                        break;
                }
            }
            return go;
        }

        private static Vector3 ReadVector(JsonElement json)
        {
            float[] v = new float[3];
            int i = 0;
            foreach (JsonElement element in json.EnumerateArray())
            {
                if (i < 3)
                {
                    v[i++] = (float)element.GetDouble();
                }
            }
            return new Vector3(v[0], v[1], v[2]);
        }

        private void AddComponent(GameObject go, JsonProperty entry)
        {
            Type type = ComponentType(entry.Name);
            if (type == null)
            {
                JsonData.Warn(mContext, "no component type " + entry.Name);
                return;
            }
            Component c = null;
            foreach (Component existing in go.mComponents)
            {
                if (existing.GetType() == type)
                {
                    c = existing;
                }
            }
            if (c == null)
            {
                c = go.AddComponent(type);
            }
            if (entry.Value.ValueKind == JsonValueKind.Object)
            {
                mFields.Add(new KeyValuePair<Component, JsonElement>(c, entry.Value));
            }
        }

        /// <summary>
        /// A path inside the prefab ("" = root, "A/B" = child path): the object, its transform or
        /// its component of that type; missing objects and components are created.
        /// </summary>
        internal Object Resolve(string path, Type type)
        {
            Transform t = mRoot.transform;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = GameObject.CreateDetached(part).transform;
                    next.AttachRaw(t);
                }
                t = next;
            }
            if (type == typeof(GameObject))
            {
                return t.gameObject;
            }
            Component c = t.gameObject.GetComponent(type);
            if (c == null && !type.IsAbstract)
            {
                c = t.gameObject.AddComponent(type);
            }
            return c;
        }

        /// <summary>
        /// A Component type of the game's assembly by simple name, or by full name when the
        /// simple name is ambiguous.
        /// </summary>
        private static Type ComponentType(string name)
        {
            if (sComponentTypes == null)
            {
                sComponentTypes = new Dictionary<string, Type>();
                foreach (Type t in typeof(Object).Assembly.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        sComponentTypes["full:" + t.FullName] = t;
                        // An ambiguous simple name maps to null.
                        sComponentTypes[t.Name] = sComponentTypes.ContainsKey(t.Name) ? null : t;
                    }
                }
            }
            Type type;
            if (sComponentTypes.TryGetValue(name, out type) && type != null)
            {
                return type;
            }
            return sComponentTypes.TryGetValue("full:" + name, out type) ? type : null;
        }
    }
}
