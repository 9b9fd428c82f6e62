// Easy Save 2 stand-in: the built-in ES2Type of each type ES2Init registers (working replacement).
using System;
using ES3Types;
using UnityEngine;

public partial class ES2ValueType : ES2Type
{
    public ES2ValueType(Type type) : base(type)
    {
    }

    public ES2ValueType(string engineTypeName) : base(typeof(UnityEngine.Object).Assembly.GetType(engineTypeName))
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        writer.Write(obj);
    }

    public override object Read(ES2Reader reader)
    {
        return reader.ReadObject(type);
    }
}

// Engine objects are kept by name: reading names the given object or makes a new one of that name.
public partial class ES2UnityObjectType : ES2Type
{
    public ES2UnityObjectType(Type type) : base(type)
    {
    }

    public ES2UnityObjectType(string engineTypeName) : base(typeof(UnityEngine.Object).Assembly.GetType(engineTypeName))
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        // Only the object's name is stored, so a Texture2D or Mesh is read back as a new object
        // that carries just that name, whereas Easy Save 2 saves the pixel data of a texture and
        // the geometry of a mesh.
        writer.Write(obj is UnityEngine.Object o && o != null ? o.name : null);
    }

    public override object Read(ES2Reader reader)
    {
        string name = reader.Read<string>();
        if (name == null)
        {
            return null;
        }
        UnityEngine.Object created;
        if (typeof(Component).IsAssignableFrom(type))
        {
            created = new GameObject(name).AddComponent(type);
        }
        else
        {
            created = (UnityEngine.Object)ES3Serializer.CreateInstance(type);
        }
        created.name = name;
        return created;
    }

    public override void Read(ES2Reader reader, object c)
    {
        string name = reader.Read<string>();
        if (c is UnityEngine.Object o && name != null)
        {
            o.name = name;
        }
    }
}

public partial class ES2_Transform : ES2Type
{
    public ES2_Transform() : base(typeof(Transform))
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        var t = (Transform)obj;
        writer.Write(t.localPosition);
        writer.Write(t.localRotation);
        writer.Write(t.localScale);
    }

    public override object Read(ES2Reader reader)
    {
        var t = new GameObject("Transform").transform;
        Read(reader, t);
        return t;
    }

    public override void Read(ES2Reader reader, object c)
    {
        var t = (Transform)c;
        t.localPosition = reader.Read<Vector3>();
        t.localRotation = reader.Read<Quaternion>();
        t.localScale = reader.Read<Vector3>();
    }
}

public partial class ES2_GameObject : ES2Type
{
    public ES2_GameObject() : base(typeof(GameObject))
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        var go = (GameObject)obj;
        writer.Write(go.name);
        writer.Write(go.activeSelf);
        writer.Write(go.layer);
        writer.Write(go.tag);
    }

    public override object Read(ES2Reader reader)
    {
        var go = new GameObject();
        Read(reader, go);
        return go;
    }

    public override void Read(ES2Reader reader, object c)
    {
        var go = (GameObject)c;
        go.name = reader.Read<string>();
        bool active = reader.Read<bool>();
        go.layer = reader.Read<int>();
        go.tag = reader.Read<string>();
        go.SetActive(active);
    }
}

// Enums and plain objects carry their type name ahead of the value.
public partial class ES2_Enum : ES2Type
{
    public ES2_Enum() : base(typeof(Enum))
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        writer.Write(ES3Serializer.TypeName(obj.GetType()));
        writer.Write(Convert.ToInt64(obj));
    }

    public override object Read(ES2Reader reader)
    {
        Type enumType = ES3Serializer.FindType(reader.Read<string>());
        long value = reader.Read<long>();
        return enumType != null && enumType.IsEnum ? Enum.ToObject(enumType, value) : value;
    }
}

public partial class ES2_object : ES2Type
{
    public ES2_object() : base(typeof(object))
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        writer.Write(obj == null ? null : ES3Serializer.TypeName(obj.GetType()));
        writer.Write(obj);
    }

    public override object Read(ES2Reader reader)
    {
        Type stored = ES3Serializer.FindType(reader.Read<string>());
        return reader.ReadObject(stored ?? typeof(object));
    }
}

public partial class ES2_BoneWeight : ES2ValueType
{
    public ES2_BoneWeight() : base(typeof(BoneWeight))
    {
    }
}

public partial class ES2_Bounds : ES2ValueType
{
    public ES2_Bounds() : base(typeof(Bounds))
    {
    }
}

public partial class ES2_Color : ES2ValueType
{
    public ES2_Color() : base(typeof(Color))
    {
    }
}

public partial class ES2_Color32 : ES2ValueType
{
    public ES2_Color32() : base(typeof(Color32))
    {
    }
}

public partial class ES2_DateTime : ES2ValueType
{
    public ES2_DateTime() : base(typeof(DateTime))
    {
    }
}

public partial class ES2_Gradient : ES2ValueType
{
    public ES2_Gradient() : base("UnityEngine.Gradient")
    {
    }
}

public partial class ES2_GradientAlphaKey : ES2ValueType
{
    public ES2_GradientAlphaKey() : base("UnityEngine.GradientAlphaKey")
    {
    }
}

public partial class ES2_GradientColorKey : ES2ValueType
{
    public ES2_GradientColorKey() : base("UnityEngine.GradientColorKey")
    {
    }
}

public partial class ES2_Matrix4x4 : ES2ValueType
{
    public ES2_Matrix4x4() : base(typeof(Matrix4x4))
    {
    }
}

public partial class ES2_Quaternion : ES2ValueType
{
    public ES2_Quaternion() : base(typeof(Quaternion))
    {
    }
}

public partial class ES2_Rect : ES2ValueType
{
    public ES2_Rect() : base(typeof(Rect))
    {
    }
}

public partial class ES2_Vector2 : ES2ValueType
{
    public ES2_Vector2() : base(typeof(Vector2))
    {
    }
}

public partial class ES2_Vector3 : ES2ValueType
{
    public ES2_Vector3() : base(typeof(Vector3))
    {
    }
}

public partial class ES2_Vector4 : ES2ValueType
{
    public ES2_Vector4() : base(typeof(Vector4))
    {
    }
}

public partial class ES2_bool : ES2ValueType
{
    public ES2_bool() : base(typeof(bool))
    {
    }
}

public partial class ES2_byte : ES2ValueType
{
    public ES2_byte() : base(typeof(byte))
    {
    }
}

public partial class ES2_char : ES2ValueType
{
    public ES2_char() : base(typeof(char))
    {
    }
}

public partial class ES2_decimal : ES2ValueType
{
    public ES2_decimal() : base(typeof(decimal))
    {
    }
}

public partial class ES2_double : ES2ValueType
{
    public ES2_double() : base(typeof(double))
    {
    }
}

public partial class ES2_float : ES2ValueType
{
    public ES2_float() : base(typeof(float))
    {
    }
}

public partial class ES2_int : ES2ValueType
{
    public ES2_int() : base(typeof(int))
    {
    }
}

public partial class ES2_long : ES2ValueType
{
    public ES2_long() : base(typeof(long))
    {
    }
}

public partial class ES2_sbyte : ES2ValueType
{
    public ES2_sbyte() : base(typeof(sbyte))
    {
    }
}

public partial class ES2_short : ES2ValueType
{
    public ES2_short() : base(typeof(short))
    {
    }
}

public partial class ES2_string : ES2ValueType
{
    public ES2_string() : base(typeof(string))
    {
    }
}

public partial class ES2_uint : ES2ValueType
{
    public ES2_uint() : base(typeof(uint))
    {
    }
}

public partial class ES2_ulong : ES2ValueType
{
    public ES2_ulong() : base(typeof(ulong))
    {
    }
}

public partial class ES2_ushort : ES2ValueType
{
    public ES2_ushort() : base(typeof(ushort))
    {
    }
}

public partial class ES2_Texture2D : ES2UnityObjectType
{
    public ES2_Texture2D() : base(typeof(Texture2D))
    {
    }
}

public partial class ES2_ES2AutoSaveManager : ES2UnityObjectType
{
    public ES2_ES2AutoSaveManager() : base(typeof(ES2AutoSaveManager))
    {
    }
}

public partial class ES2_Material : ES2UnityObjectType
{
    public ES2_Material() : base(typeof(Material))
    {
    }
}

public partial class ES2_Mesh : ES2UnityObjectType
{
    public ES2_Mesh() : base(typeof(Mesh))
    {
    }
}

public partial class ES2_Sprite : ES2UnityObjectType
{
    public ES2_Sprite() : base(typeof(Sprite))
    {
    }
}

public partial class ES2_Texture : ES2UnityObjectType
{
    public ES2_Texture() : base(typeof(Texture))
    {
    }
}

public partial class ES2_BoxCollider : ES2UnityObjectType
{
    public ES2_BoxCollider() : base(typeof(BoxCollider))
    {
    }
}

public partial class ES2_CapsuleCollider : ES2UnityObjectType
{
    public ES2_CapsuleCollider() : base(typeof(CapsuleCollider))
    {
    }
}

public partial class ES2_MeshCollider : ES2UnityObjectType
{
    public ES2_MeshCollider() : base(typeof(MeshCollider))
    {
    }
}

public partial class ES2_PolygonCollider2D : ES2UnityObjectType
{
    public ES2_PolygonCollider2D() : base("UnityEngine.PolygonCollider2D")
    {
    }
}

public partial class ES2_SkinnedMeshRenderer : ES2UnityObjectType
{
    public ES2_SkinnedMeshRenderer() : base(typeof(SkinnedMeshRenderer))
    {
    }
}

public partial class ES2_SphereCollider : ES2UnityObjectType
{
    public ES2_SphereCollider() : base(typeof(SphereCollider))
    {
    }
}

public partial class ES2_AudioClip : ES2UnityObjectType
{
    public ES2_AudioClip() : base(typeof(AudioClip))
    {
    }
}
