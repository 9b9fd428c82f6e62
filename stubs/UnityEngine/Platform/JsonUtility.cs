// Unity engine stand-in: JsonUtility, JSON of the public and [SerializeField] fields of [Serializable] types, written and read with System.Text.Json (working replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<int, WeakReference<Object>> objectsById = new Dictionary<int, WeakReference<Object>>();
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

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
            var type = obj.GetType();
            if (!IsComposite(type) && !(obj is Object))
            {
                return "{}";
            }
            using (var stream = new MemoryStream())
            {
                var options = new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                if (prettyPrint)
                {
                    options.IndentSize = 4;
                }
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    WriteComposite(writer, type, obj, 0);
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
            if (string.IsNullOrWhiteSpace(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            }
            if (!IsComposite(type))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            var target = NewInstance(type);
            return Overwrite(json, target);
        }

        private static object Overwrite(string json, object target)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new ArgumentException("JSON must represent an object type.");
                    }
                    return ReadComposite(doc.RootElement, target.GetType(), target, 0);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool IsEngineStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly == engineAssembly;
        }

        private static bool IsComposite(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsInterface || t.IsAbstract || t.IsPointer)
            {
                return false;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || IsList(t))
            {
                return false;
            }
            return IsEngineStruct(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsLeaf(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        private static bool IsSerializableField(Type t)
        {
            if (t == typeof(IntPtr) || t == typeof(UIntPtr))
            {
                return false;
            }
            if (IsLeaf(t) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : (IsList(t) ? t.GetGenericArguments()[0] : null);
            if (element != null)
            {
                return !element.IsArray && !IsList(element) && (IsLeaf(element) || typeof(Object).IsAssignableFrom(element) || IsComposite(element));
            }
            return IsComposite(t);
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == engineAssembly && typeof(Object).IsAssignableFrom(t))
                {
                    break;
                }
                chain.Insert(0, t);
            }
            var result = new List<FieldInfo>();
            bool engineStruct = IsEngineStruct(type);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                    {
                        continue;
                    }
                    if (!engineStruct && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (IsSerializableField(f.FieldType))
                    {
                        result.Add(f);
                    }
                }
            }
            var array = result.ToArray();
            fieldCache[type] = array;
            return array;
        }

        private static string JsonName(Type owner, FieldInfo f)
        {
            if (!IsEngineStruct(owner))
            {
                return f.Name;
            }
            if (owner == typeof(Rect))
            {
                if (f.Name == "m_XMin")
                {
                    return "x";
                }
                if (f.Name == "m_YMin")
                {
                    return "y";
                }
            }
            string n = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
            return n.Length > 0 ? char.ToLowerInvariant(n[0]) + n.Substring(1) : n;
        }

        private static void WriteComposite(Utf8JsonWriter writer, Type type, object value, int depth)
        {
            writer.WriteStartObject();
            foreach (var f in Fields(type))
            {
                if (depth >= MaxDepth && IsComposite(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                writer.WritePropertyName(JsonName(type, f));
                WriteValue(writer, f.FieldType, f.GetValue(value), depth + 1);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsFinite(d))
                {
                    if (type == typeof(float))
                    {
                        writer.WriteNumberValue((float)value);
                    }
                    else
                    {
                        writer.WriteNumberValue(d);
                    }
                }
                else
                {
                    writer.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type == typeof(char))
            {
                writer.WriteNumberValue((int)(char)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                int id = 0;
                if (o != null)
                {
                    id = o.GetInstanceID();
                    // Every engine object written out is remembered by its instance ID through a
                    // weak reference, so that FromJson can map the ID back to the object later.
                    objectsById[id] = new WeakReference<Object>(o);
                }
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", id);
                writer.WriteEndObject();
            }
            else if (type.IsArray || IsList(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value is IList list)
                {
                    foreach (var item in list)
                    {
                        WriteValue(writer, element, item, depth);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                WriteComposite(writer, type, value ?? NewInstance(type), depth);
            }
        }

        private static object ReadComposite(JsonElement e, Type type, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object)
            {
                return target;
            }
            foreach (var f in Fields(type))
            {
                if (!e.TryGetProperty(JsonName(type, f), out var p))
                {
                    continue;
                }
                if (depth >= MaxDepth && IsComposite(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target), depth + 1));
            }
            return target;
        }

        private static double ReadNumber(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    return e.GetDouble();
                case JsonValueKind.String:
                    return double.Parse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return 1;
                default:
                    return 0;
            }
        }

        private static object ReadValue(JsonElement e, Type type, object existing, int depth)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return typeof(Object).IsAssignableFrom(type) ? null : existing;
            }
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (type == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            }
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String && Enum.TryParse(type, e.GetString(), true, out var named))
                {
                    return named;
                }
                return Enum.ToObject(type, e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l) ? l : (long)ReadNumber(e));
            }
            if (type == typeof(float))
            {
                return (float)ReadNumber(e);
            }
            if (type == typeof(double))
            {
                return ReadNumber(e);
            }
            if (type == typeof(long))
            {
                return e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l) ? l : (long)ReadNumber(e);
            }
            if (type == typeof(ulong))
            {
                return e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out ulong u) ? u : (ulong)ReadNumber(e);
            }
            if (type == typeof(char))
            {
                return e.ValueKind == JsonValueKind.String ? (e.GetString().Length > 0 ? e.GetString()[0] : '\0') : (char)(int)ReadNumber(e);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(Math.Truncate(ReadNumber(e)), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                // An instanceID resolves only to an object this stub wrote earlier with ToJson
                // that is still alive and fits the field type; Unity looks up any loaded object by
                // its ID. Every other case gives null.
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("instanceID", out var idElement) && idElement.TryGetInt32(out int id) && id != 0
                    && objectsById.TryGetValue(id, out var weak) && weak.TryGetTarget(out var found) && found != null && type.IsInstanceOfType(found))
                {
                    return found;
                }
                return null;
            }
            if (type.IsArray || IsList(type))
            {
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var item in e.EnumerateArray())
                {
                    items.Add(ReadValue(item, element, IsComposite(element) ? NewInstance(element) : null, depth));
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            var target = existing ?? NewInstance(type);
            return ReadComposite(e, type, target, depth);
        }
    }
}
