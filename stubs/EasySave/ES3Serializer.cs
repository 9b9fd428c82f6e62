// Easy Save 3 stand-in: ES3Types, the JSON conversion of saved values by type over System.Text.Json (working replacement).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

namespace ES3Types
{
    public static class ES3Serializer
    {
        public static readonly JsonSerializerOptions Options = CreateOptions();

        private static readonly ConcurrentDictionary<string, Type> typesByName = new ConcurrentDictionary<string, Type>();

        private static JsonSerializerOptions CreateOptions()
        {
            var options = new JsonSerializerOptions
            {
                MaxDepth = 256,
                IncludeFields = true,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
            };
            options.Converters.Add(new UnityObjectConverterFactory());
            options.Converters.Add(new FieldObjectConverterFactory());
            options.Converters.Add(new PolymorphicConverterFactory());
            return options;
        }

        public static JsonNode ToNode(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }
            return JsonSerializer.SerializeToNode(value, type ?? value.GetType(), Options);
        }

        public static object FromNode(JsonNode node, Type type)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return node.Deserialize(type, Options);
        }

        public static string TypeName(Type type)
        {
            // Easy Save writes a type as its full name followed by a comma and the assembly name,
            // but this stub writes the full name alone, and FindType resolves it by searching the
            // loaded assemblies.
            return type.FullName ?? type.Name;
        }

        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (typesByName.TryGetValue(name, out Type found))
            {
                return found;
            }
            Type type = Type.GetType(name, false);
            if (type == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            if (type != null)
            {
                typesByName[name] = type;
            }
            return type;
        }

        internal static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return ScriptableObject.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(null);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static bool CanHold(Type type)
        {
            if (type.IsPointer || type.IsByRef || type.ContainsGenericParameters)
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(Type).IsAssignableFrom(type) || typeof(MemberInfo).IsAssignableFrom(type))
            {
                return false;
            }
            if (type == typeof(IntPtr) || type == typeof(UIntPtr))
            {
                return false;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type == typeof(object))
            {
                return true;
            }
            if (type.IsInterface)
            {
                return type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) && type.Namespace == "System.Collections.Generic";
            }
            return !type.IsAbstract;
        }
    }

    internal sealed class UnityObjectConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            return typeof(UnityEngine.Object).IsAssignableFrom(typeToConvert);
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (JsonConverter)Activator.CreateInstance(typeof(UnityObjectConverter<>).MakeGenericType(typeToConvert));
        }
    }

    // Asset references (ScriptableObjects) are written by type and name and read back as the live asset of that
    // type and name, as the asset reference manager would; scene objects have no stable identity here and are written as null.
    internal sealed class UnityObjectConverter<T> : JsonConverter<T> where T : UnityEngine.Object
    {
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                reader.Skip();
                return null;
            }
            string typeName = null;
            string assetName = null;
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                string property = reader.GetString();
                reader.Read();
                if (property == "type")
                {
                    typeName = reader.GetString();
                }
                else if (property == "asset")
                {
                    assetName = reader.GetString();
                }
                else
                {
                    reader.Skip();
                }
            }
            // Easy Save writes a Unity object reference as a reference ID kept by its reference
            // manager. This stub instead matches by type full name and asset name, so when two
            // live assets share both, the first one found in ScriptableObject.Live is returned.
            foreach (var asset in ScriptableObject.Live)
            {
                if (asset is T match && !asset.isDestroyed && asset.name == assetName && asset.GetType().FullName == typeName)
                {
                    return match;
                }
            }
            return null;
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            if (!(value is ScriptableObject) || value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteString("type", value.GetType().FullName);
            writer.WriteString("asset", value.name);
            writer.WriteEndObject();
        }
    }

    internal sealed class FieldObjectConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type.IsArray || type.IsInterface || type.IsAbstract || type.IsPointer)
            {
                return false;
            }
            if (type == typeof(string) || type == typeof(object) || type == typeof(decimal))
            {
                return false;
            }
            if (Nullable.GetUnderlyingType(type) != null || typeof(IEnumerable).IsAssignableFrom(type))
            {
                return false;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || typeof(JsonNode).IsAssignableFrom(type))
            {
                return false;
            }
            string ns = type.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal))
            {
                return false;
            }
            return !type.ContainsGenericParameters;
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (JsonConverter)Activator.CreateInstance(typeof(FieldObjectConverter<>).MakeGenericType(typeToConvert));
        }
    }

    // Writes what Unity and Easy Save keep of an object: public fields, [SerializeField] private fields
    // and, outside the engine types, public properties with a public getter and setter.
    internal sealed class FieldObjectConverter<T> : JsonConverter<T>
    {
        private sealed class Member
        {
            public string Name;
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        private readonly List<Member> members = new List<Member>();

        private readonly Dictionary<string, Member> byName = new Dictionary<string, Member>();

        public FieldObjectConverter()
        {
            Type type = typeof(T);
            bool engineType = type.Assembly == typeof(UnityEngine.Object).Assembly;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    bool marked = field.IsDefined(typeof(SerializeField), false);
                    if (!field.IsPublic && !marked)
                    {
                        continue;
                    }
                    if (!ES3Serializer.CanHold(field.FieldType))
                    {
                        continue;
                    }
                    string name = field.Name;
                    if (name.StartsWith("<", StringComparison.Ordinal))
                    {
                        int end = name.IndexOf('>');
                        name = end > 1 ? name.Substring(1, end - 1) : name;
                    }
                    FieldInfo f = field;
                    Add(new Member { Name = name, Type = f.FieldType, Get = f.GetValue, Set = f.SetValue });
                }
                if (engineType)
                {
                    continue;
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    MethodInfo getter = property.GetMethod;
                    MethodInfo setter = property.SetMethod;
                    if (getter == null || setter == null || !getter.IsPublic || !setter.IsPublic || getter.IsStatic)
                    {
                        continue;
                    }
                    if (property.GetIndexParameters().Length > 0 || !ES3Serializer.CanHold(property.PropertyType))
                    {
                        continue;
                    }
                    PropertyInfo p = property;
                    Add(new Member { Name = p.Name, Type = p.PropertyType, Get = p.GetValue, Set = p.SetValue });
                }
            }
        }

        private void Add(Member member)
        {
            if (byName.ContainsKey(member.Name))
            {
                return;
            }
            byName[member.Name] = member;
            members.Add(member);
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return default;
            }
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException($"Expected an object for {typeof(T).Name}.");
            }
            object obj = ES3Serializer.CreateInstance(typeof(T));
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    return (T)obj;
                }
                string name = reader.GetString();
                reader.Read();
                if (byName.TryGetValue(name, out Member member))
                {
                    object value = JsonSerializer.Deserialize(ref reader, member.Type, options);
                    member.Set(obj, value);
                }
                else
                {
                    reader.Skip();
                }
            }
            throw new JsonException($"Unfinished object for {typeof(T).Name}.");
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            object obj = value;
            if (obj == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            foreach (Member member in members)
            {
                writer.WritePropertyName(member.Name);
                JsonSerializer.Serialize(writer, member.Get(obj), member.Type, options);
            }
            writer.WriteEndObject();
        }
    }
}
