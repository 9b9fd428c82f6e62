// Easy Save 3 stand-in: ES3File, keys kept in memory and written/read as JSON text (working replacement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using ES3Types;

public partial class ES3File
{
    private const string TypeField = "__type";
    private const string ValueField = "value";

    private JsonObject entries = new JsonObject();

    public ES3Settings settings;

    public ES3File() : this(new ES3Settings())
    {
    }

    public ES3File(string filePath) : this(new ES3Settings(filePath))
    {
    }

    public ES3File(string filePath, ES3Settings settings) : this(new ES3Settings(filePath, settings))
    {
    }

    public ES3File(ES3Settings settings)
    {
        this.settings = settings ?? new ES3Settings();
        // Every location but InternalMS is read here from the file at FullPath, whereas Easy Save
        // keeps its PlayerPrefs and Cache locations in PlayerPrefs and in memory rather than in a
        // file.
        if (this.settings.location != ES3.Location.InternalMS)
        {
            string file = this.settings.FullPath;
            if (File.Exists(file))
            {
                ReadText(File.ReadAllText(file, this.settings.encoding));
            }
        }
    }

    public ES3File(byte[] bytes, ES3Settings settings = null)
    {
        this.settings = settings ?? new ES3Settings();
        if (bytes != null)
        {
            ReadText(this.settings.encoding.GetString(bytes));
        }
    }

    private void ReadText(string text)
    {
        entries = new JsonObject();
        text = text?.Trim('\uFEFF', ' ', '\t', '\r', '\n', '\0');
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        JsonNode root = JsonNode.Parse(text);
        if (root is not JsonObject obj)
        {
            throw new FormatException("An ES3 file must hold a JSON object of keys.");
        }
        foreach (KeyValuePair<string, JsonNode> pair in obj.ToList())
        {
            JsonNode node = pair.Value;
            obj.Remove(pair.Key);
            if (node is JsonObject wrapped && (wrapped.ContainsKey(TypeField) || wrapped.ContainsKey(ValueField)))
            {
                entries[pair.Key] = wrapped;
            }
            else
            {
                entries[pair.Key] = new JsonObject { [ValueField] = node };
            }
        }
    }

    public void Save<T>(string key, T value)
    {
        Type type = value == null ? typeof(T) : value.GetType();
        var entry = new JsonObject
        {
            [TypeField] = ES3Serializer.TypeName(type),
            [ValueField] = ES3Serializer.ToNode(value, type)
        };
        entries[key] = entry;
    }

    public T Load<T>(string key)
    {
        if (!entries.TryGetPropertyValue(key, out JsonNode node))
        {
            throw new KeyNotFoundException($"Key \"{key}\" was not found in this ES3File.");
        }
        return Read<T>((JsonObject)node);
    }

    public T Load<T>(string key, T defaultValue)
    {
        if (!entries.TryGetPropertyValue(key, out JsonNode node))
        {
            return defaultValue;
        }
        return Read<T>((JsonObject)node);
    }

    public object Load(string key)
    {
        return Load<object>(key);
    }

    private static T Read<T>(JsonObject entry)
    {
        Type type = typeof(T);
        if (type.IsAbstract || type.IsInterface || type == typeof(object))
        {
            Type stored = ES3Serializer.FindType(entry[TypeField]?.GetValue<string>());
            if (stored != null && type.IsAssignableFrom(stored))
            {
                type = stored;
            }
        }
        return (T)ES3Serializer.FromNode(entry[ValueField], type);
    }

    public bool KeyExists(string key)
    {
        return entries.ContainsKey(key);
    }

    public void DeleteKey(string key)
    {
        entries.Remove(key);
    }

    public void Clear()
    {
        entries.Clear();
    }

    public int Size()
    {
        return entries.Count;
    }

    public string LoadRawString()
    {
        return entries.ToJsonString(new JsonSerializerOptions { WriteIndented = true });
    }
}
