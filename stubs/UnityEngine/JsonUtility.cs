// Stand-in for the Unity engine (UnityEngine.JsonUtility): plain C#, enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Public and [SerializeField] instance fields (not [NonSerialized]); nested classes must be
    /// [Serializable] (the top-level object need not be); arrays and List&lt;T&gt;; enums as
    /// numbers; Vector2/3 and Color as objects; engine object references and dictionaries are
    /// left out; ISerializationCallbackReceiver is honoured.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonWriterOptions options = new JsonWriterOptions();
            options.Indented = prettyPrint;
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    JsonData.WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            object obj = Serialization.CreateInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            // In this stub, malformed text throws the JsonException of System.Text.Json, while
            // Unity's JsonUtility throws an ArgumentException for a JSON parse error.
            using (JsonDocument doc = JsonDocument.Parse(json, JsonData.Options))
            {
                JsonData.Populate(objectToOverwrite, doc.RootElement, JsonData.Strict);
            }
        }
    }

    /// <summary>
    /// How a JSON text is read: strictly (JsonUtility) or loosely (Resources data: any field,
    /// "m_" + Name keys, enums by name, assets by Resources path, paths inside a prefab).
    /// </summary>
    internal sealed class JsonReadContext
    {
        internal bool Loose;
        internal PrefabBuilder Prefab;
        internal string Source;
    }

    internal static class JsonData
    {
        private const int MaxDepth = 10;

        internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        internal static readonly JsonReadContext Strict = new JsonReadContext();

        // Read's answer for a value that cannot be read: the field keeps its value.
        private static readonly object Skip = new object();

        /// <summary>
        /// Mistakes in Resources data are printed to standard error; JsonUtility stays quiet.
        /// </summary>
        internal static void Warn(JsonReadContext ctx, string message)
        {
            if (ctx.Loose)
            {
                Console.Error.WriteLine("Resources " + ctx.Source + ": " + message);
            }
        }

        /// <summary>
        /// Engine object references and UnityEvents (also as array/list items) are not JSON data.
        /// </summary>
        private static bool IsReference(Type t)
        {
            if (t.IsArray)
            {
                t = t.GetElementType();
            }
            else if (Serialization.IsList(t))
            {
                t = t.GetGenericArguments()[0];
            }
            // Unity's ToJson writes an engine object field as an object holding its instance ID.
            // This stub leaves such fields out when writing and skips them when reading strictly.
            return typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        internal static void Populate(object target, JsonElement json, JsonReadContext ctx)
        {
            // When the root JSON is not an object, Unity's JsonUtility throws an
            // ArgumentException. This stub only warns during loose reading and returns quietly
            // during strict reading, so FromJson then gives a default instance.
            if (json.ValueKind != JsonValueKind.Object)
            {
                Warn(ctx, target.GetType().Name + " needs a JSON object");
                return;
            }
            Type type = target.GetType();
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (ctx.Loose && p.Name == "name" && target is Object && !(target is Component))
                {
                    ((Object)target).name = p.Value.GetString();
                    continue;
                }
                FieldInfo f = FindField(type, p.Name, ctx.Loose);
                if (f == null)
                {
                    Warn(ctx, type.Name + " has no field " + p.Name);
                    continue;
                }
                object value = Read(p.Value, f.FieldType, ctx);
                if (value != Skip)
                {
                    f.SetValue(target, value);
                }
            }
            ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }

        private static FieldInfo FindField(Type type, string key, bool loose)
        {
            if (!loose)
            {
                return Serialization.Fields(type).Find(f => f.Name == key && !IsReference(f.FieldType));
            }
            string[] names = { key, "m_" + key, "m_" + char.ToUpperInvariant(key[0]) + key.Substring(1) };
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (string name in names)
            {
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, flags);
                    if (f != null)
                    {
                        return f;
                    }
                }
            }
            return null;
        }

        private static object Read(JsonElement e, Type type, JsonReadContext ctx)
        {
            JsonValueKind kind = e.ValueKind;
            bool list = type.IsArray || Serialization.IsList(type);
            if (kind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return kind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (type == typeof(bool))
            {
                return kind == JsonValueKind.String ? bool.Parse(e.GetString())
                    : kind == JsonValueKind.True || (kind == JsonValueKind.Number && e.GetDouble() != 0);
            }
            if (type.IsEnum)
            {
                return kind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return ReadNumber(e, type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ReadReference(e, type, ctx);
            }
            if (kind == JsonValueKind.Array && list)
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList result = type.IsArray ? Array.CreateInstance(item, e.GetArrayLength()) : (IList)Activator.CreateInstance(type);
                int index = 0;
                foreach (JsonElement element in e.EnumerateArray())
                {
                    object value = Read(element, item, ctx);
                    value = value != Skip ? value : (item.IsValueType ? Activator.CreateInstance(item) : null);
                    if (type.IsArray)
                    {
                        result[index++] = value;
                    }
                    else
                    {
                        result.Add(value);
                    }
                }
                return result;
            }
            if (kind == JsonValueKind.Array && type.IsValueType)
            {
                // [x, y, z] or [r, g, b, a]: the struct's fields in order.
                object vector = type == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Activator.CreateInstance(type);
                List<FieldInfo> fields = Serialization.Fields(type);
                int index = 0;
                foreach (JsonElement element in e.EnumerateArray())
                {
                    if (index < fields.Count)
                    {
                        fields[index].SetValue(vector, ReadNumber(element, fields[index].FieldType));
                    }
                    ++index;
                }
                return vector;
            }
            if (kind == JsonValueKind.Object && !list && !typeof(UnityEventBase).IsAssignableFrom(type))
            {
                object obj = type == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Serialization.CreateInstance(type);
                Populate(obj, e, ctx);
                return obj;
            }
            Warn(ctx, "cannot read a " + type.Name + " from " + e.GetRawText());
            return Skip;
        }

        private static object ReadNumber(JsonElement e, Type type)
        {
            bool real = type == typeof(float) || type == typeof(double) || type == typeof(decimal);
            object value;
            if (e.ValueKind == JsonValueKind.String)
            {
                string s = e.GetString();
                value = real ? (object)double.Parse(s, CultureInfo.InvariantCulture) : long.Parse(s, CultureInfo.InvariantCulture);
            }
            else if (real)
            {
                value = e.GetDouble();
            }
            else
            {
                long l;
                value = e.TryGetInt64(out l) ? l : (long)Math.Round(e.GetDouble());
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Loose reading only: a string is a path inside the prefab (GameObject/Component fields)
        /// or a Resources path (assets); an object is an asset with fields.
        /// </summary>
        private static object ReadReference(JsonElement e, Type type, JsonReadContext ctx)
        {
            bool sceneType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (!ctx.Loose)
            {
                return Skip;
            }
            if (e.ValueKind == JsonValueKind.String && !sceneType)
            {
                return Resources.Load(e.GetString(), type);
            }
            if (e.ValueKind == JsonValueKind.String && ctx.Prefab != null)
            {
                return ctx.Prefab.Resolve(e.GetString(), type);
            }
            if (e.ValueKind == JsonValueKind.Object && !sceneType && !type.IsAbstract)
            {
                Object asset = (Object)Serialization.CreateInstance(type);
                Populate(asset, e, ctx);
                return asset;
            }
            Warn(ctx, "cannot read a " + type.Name + " reference from " + e.GetRawText());
            return Skip;
        }

        internal static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
            w.WriteStartObject();
            foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
            {
                if (!IsReference(f.FieldType))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string) || type == typeof(bool))
            {
                if (type == typeof(bool))
                {
                    w.WriteBooleanValue((bool)value);
                }
                else
                {
                    w.WriteStringValue((string)value ?? "");
                }
            }
            else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
            {
                double d = Convert.ToDouble(value);
                if (!double.IsFinite(d))
                {
                    w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                }
                else if (type == typeof(float))
                {
                    w.WriteNumberValue((float)value);
                }
                else if (type == typeof(double))
                {
                    w.WriteNumberValue(d);
                }
                else
                {
                    w.WriteNumberValue((decimal)value);
                }
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type.IsArray || Serialization.IsList(type))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (object element in (IList)value ?? new object[0])
                {
                    WriteValue(w, element, item, depth + 1);
                }
                w.WriteEndArray();
            }
            else if (depth > MaxDepth)
            {
                w.WriteStartObject();
                w.WriteEndObject();
            }
            else
            {
                // A null serializable class is written as a default instance, as Unity does.
                WriteObject(w, value ?? Serialization.CreateInstance(type), depth);
            }
        }
    }
}
