/*
 * Registers ES2 serializers. Init replaces ES2TypeManager.types with a new dictionary mapping each
 * supported Unity, system and primitive type to its ES2Type handler, then sets ES2.initialised.
 * ExecuteInEditMode makes Awake run Init in the editor as well as in play mode. Start then removes
 * the carrying GameObject. Init is static and can also be called without an instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ES2Init : MonoBehaviour
{
    public void Awake()
    {
        Init();
    }

    public void Start()
    {
        // Destroy is not allowed in edit mode, so DestroyImmediate is used whenever running in the
        // editor, including play mode there. Builds use the deferred Destroy.
        if (Application.isEditor)
            DestroyImmediate(this.gameObject);
        else
            Destroy(this.gameObject);
    }

    public static void Init()
    {
        // Add regular strong types
        ES2TypeManager.types = new Dictionary<Type, ES2Type>();
        // Replacing the dictionary drops any handlers registered before this call. Each key may be
        // added only once, since Add throws on a duplicate.
        ES2TypeManager.types.Add(typeof(Texture2D), new ES2_Texture2D());
        ES2TypeManager.types.Add(typeof(BoneWeight), new ES2_BoneWeight());
        ES2TypeManager.types.Add(typeof(Bounds), new ES2_Bounds());
        ES2TypeManager.types.Add(typeof(Color), new ES2_Color());
        ES2TypeManager.types.Add(typeof(Color32), new ES2_Color32());
        ES2TypeManager.types.Add(typeof(DateTime), new ES2_DateTime());
        ES2TypeManager.types.Add(typeof(ES2AutoSaveManager), new ES2_ES2AutoSaveManager());
        ES2TypeManager.types.Add(typeof(Enum), new ES2_Enum());
        ES2TypeManager.types.Add(typeof(Gradient), new ES2_Gradient());
        ES2TypeManager.types.Add(typeof(GradientAlphaKey), new ES2_GradientAlphaKey());
        ES2TypeManager.types.Add(typeof(GradientColorKey), new ES2_GradientColorKey());
        ES2TypeManager.types.Add(typeof(Material), new ES2_Material());
        ES2TypeManager.types.Add(typeof(Matrix4x4), new ES2_Matrix4x4());
        ES2TypeManager.types.Add(typeof(Mesh), new ES2_Mesh());
        ES2TypeManager.types.Add(typeof(Quaternion), new ES2_Quaternion());
        ES2TypeManager.types.Add(typeof(Rect), new ES2_Rect());
        ES2TypeManager.types.Add(typeof(Sprite), new ES2_Sprite());
        ES2TypeManager.types.Add(typeof(Texture), new ES2_Texture());
        ES2TypeManager.types.Add(typeof(Vector2), new ES2_Vector2());
        ES2TypeManager.types.Add(typeof(Vector3), new ES2_Vector3());
        ES2TypeManager.types.Add(typeof(Vector4), new ES2_Vector4());
        ES2TypeManager.types.Add(typeof(BoxCollider), new ES2_BoxCollider());
        ES2TypeManager.types.Add(typeof(CapsuleCollider), new ES2_CapsuleCollider());
        ES2TypeManager.types.Add(typeof(MeshCollider), new ES2_MeshCollider());
        ES2TypeManager.types.Add(typeof(PolygonCollider2D), new ES2_PolygonCollider2D());
        ES2TypeManager.types.Add(typeof(SkinnedMeshRenderer), new ES2_SkinnedMeshRenderer());
        ES2TypeManager.types.Add(typeof(SphereCollider), new ES2_SphereCollider());
        ES2TypeManager.types.Add(typeof(Transform), new ES2_Transform());
        ES2TypeManager.types.Add(typeof(bool), new ES2_bool());
        ES2TypeManager.types.Add(typeof(byte), new ES2_byte());
        ES2TypeManager.types.Add(typeof(char), new ES2_char());
        ES2TypeManager.types.Add(typeof(decimal), new ES2_decimal());
        ES2TypeManager.types.Add(typeof(double), new ES2_double());
        ES2TypeManager.types.Add(typeof(float), new ES2_float());
        ES2TypeManager.types.Add(typeof(int), new ES2_int());
        ES2TypeManager.types.Add(typeof(long), new ES2_long());
        ES2TypeManager.types.Add(typeof(object), new ES2_object());
        ES2TypeManager.types.Add(typeof(sbyte), new ES2_sbyte());
        ES2TypeManager.types.Add(typeof(short), new ES2_short());
        ES2TypeManager.types.Add(typeof(string), new ES2_string());
        ES2TypeManager.types.Add(typeof(uint), new ES2_uint());
        ES2TypeManager.types.Add(typeof(ulong), new ES2_ulong());
        ES2TypeManager.types.Add(typeof(ushort), new ES2_ushort());
        ES2TypeManager.types.Add(typeof(AudioClip), new ES2_AudioClip());
        ES2TypeManager.types.Add(typeof(GameObject), new ES2_GameObject());

        // The flag is set only after every handler is in place; if any Add throws, it stays unset.
        ES2.initialised = true;
    }
}
