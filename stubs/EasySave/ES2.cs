// Easy Save 2 stand-in: ES2 type registry, ES2Type base and the ES2Writer/ES2Reader value streams as JSON (working replacement).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using ES3Types;
using UnityEngine;

public static partial class ES2
{
    public static bool initialised;
}

public static partial class ES2TypeManager
{
    public static Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>();
}

public abstract partial class ES2Type
{
    public Type type;

    protected ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object obj, ES2Writer writer);

    public abstract object Read(ES2Reader reader);

    public virtual void Read(ES2Reader reader, object c)
    {
        Read(reader);
    }

    public static T GetOrCreate<T>()
    {
        Type t = typeof(T);
        if (typeof(Component).IsAssignableFrom(t))
        {
            var go = new GameObject(t.Name);
            Component existing = go.GetComponent(t);
            return (T)(object)(existing != null ? existing : go.AddComponent(t));
        }
        if (t == typeof(GameObject))
        {
            return (T)(object)new GameObject();
        }
        return (T)ES3Serializer.CreateInstance(t);
    }
}

// Values follow one another in write order; a reader gives them back in the same order.
public partial class ES2Writer
{
    /// <summary>
    /// Values are kept as a JSON array here rather than in the binary stream that Easy Save 2
    /// writes.
    /// </summary>
    private readonly JsonArray values = new JsonArray();

    public void Write<T>(T value)
    {
        values.Add(ES3Serializer.ToNode(value, value == null ? typeof(T) : value.GetType()));
    }

    public void Write(object value, ES2Type type)
    {
        type.Write(value, this);
    }

    public string ToJson()
    {
        return values.ToJsonString();
    }
}

public partial class ES2Reader
{
    private readonly JsonArray values;
    private int position;

    public ES2Reader(string json)
    {
        values = string.IsNullOrWhiteSpace(json) ? new JsonArray() : JsonNode.Parse(json).AsArray();
    }

    public T Read<T>()
    {
        return (T)ReadObject(typeof(T));
    }

    public object ReadObject(Type type)
    {
        if (position >= values.Count)
        {
            throw new InvalidOperationException("ES2Reader: no more values to read.");
        }
        return ES3Serializer.FromNode(values[position++], type);
    }

    public T Read<T>(ES2Type type)
    {
        return (T)type.Read(this);
    }
}
