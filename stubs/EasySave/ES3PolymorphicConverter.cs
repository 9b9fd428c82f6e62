// Easy Save 3 stand-in: values held under an interface or abstract type are written with their own type ("__type"), as Easy Save writes inherited types (working replacement).
using System;
using System.Collections;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ES3Types
{
    internal sealed class PolymorphicConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type type)
        {
            if (!type.IsInterface && !type.IsAbstract)
            {
                return false;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            string ns = type.Namespace ?? "";
            return ns != "System" && !ns.StartsWith("System.", StringComparison.Ordinal);
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (JsonConverter)Activator.CreateInstance(typeof(PolymorphicConverter<>).MakeGenericType(typeToConvert));
        }
    }

    internal sealed class PolymorphicConverter<T> : JsonConverter<T>
    {
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                reader.Skip();
                return default;
            }
            Type type = null;
            object value = null;
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                string property = reader.GetString();
                reader.Read();
                if (property == "__type")
                {
                    type = ES3Serializer.FindType(reader.GetString());
                }
                else if (property == "value" && type != null && typeof(T).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    value = JsonSerializer.Deserialize(ref reader, type, options);
                }
                else
                {
                    reader.Skip();
                }
            }
            return (T)value;
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteString("__type", ES3Serializer.TypeName(value.GetType()));
            writer.WritePropertyName("value");
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
            writer.WriteEndObject();
        }
    }
}
