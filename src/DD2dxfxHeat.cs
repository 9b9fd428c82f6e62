/*
 * Drives the heat-distortion shader on the object's SpriteRenderer, in edit mode as well as play
 * mode. OnEnable puts either ForceMaterial or a fresh material built from the shader on the
 * renderer. Each XUpdate switches between those two when ForceMaterial is assigned or cleared,
 * using ShaderChange to remember which is in use, then writes alpha, distortion and speed into the
 * renderer's shared material. XUpdate runs from Start, from Update while ActiveUpdate is set, and
 * from CallUpdate. OnDisable, and OnDestroy in the editor outside play mode, put a default sprite
 * material back.
 */
using System;
using UnityEngine;
 
[Serializable]
[ExecuteInEditMode]
public class DD2dxfxHeat : MonoBehaviour
{
    private SpriteRenderer CanvasSpriteRenderer;
    private Material defaultMaterial;
    [HideInInspector] public Material ForceMaterial;
    [HideInInspector] public int ShaderChange;

    static readonly int Alpha = Shader.PropertyToID("_Alpha");
    [Range(0, 1)][HideInInspector]
    public float _Alpha = 1f;

    [HideInInspector] public bool ActiveChange = true;
    [HideInInspector] public bool ActiveUpdate = true;

    static readonly int Distortion = Shader.PropertyToID("_Distortion");
    [Range(0, 4)][HideInInspector]
    public float Heat = 1f;
        
    static readonly int Speed1 = Shader.PropertyToID("_Speed");
    [Range(0, 4)][HideInInspector]
    public float Speed = 1f;

    private Material tempMaterial;
    private static Shader shader;
 
    private void Awake()
    {
        // The shader is kept in a static field, so all instances share whatever the latest Awake
        // found.
        shader = Shader.Find("2DxFX/Standard/Heat");

        SpriteRenderer tempComponent = gameObject.GetComponent<SpriteRenderer>();
        if (tempComponent != null)
        {
            CanvasSpriteRenderer = tempComponent;
        }
    }
 
    private void Start()
    {
        ShaderChange = 0;
        XUpdate();
    }
 
    public void CallUpdate()
    {
        XUpdate();
    }
 
    private void Update()
    {
        if (ActiveUpdate)
        {
            XUpdate();
        }
    }
 
    private void XUpdate()
    {
        bool SpriteRendererBool = CanvasSpriteRenderer != null;

        // ShaderChange 0 means the temporary material is in use and 1 means ForceMaterial is; each
        // block below acts only when ForceMaterial's presence no longer matches the flag.
        if (ShaderChange == 0)
        {
            if (ForceMaterial != null)
            {
                ShaderChange = 1;
                if (tempMaterial != null)
                {
                    // DestroyImmediate is used because this also runs in edit mode, where Destroy
                    // cannot be called.
                    DestroyImmediate(tempMaterial);
                }
                if (SpriteRendererBool)
                {
                    CanvasSpriteRenderer.sharedMaterial = ForceMaterial;
                }
                ForceMaterial.hideFlags = HideFlags.None;
                // The shader is set on the ForceMaterial asset itself, so any other renderer
                // sharing that material sees the change.
                ForceMaterial.shader = shader;
            }
        }
        if (ForceMaterial == null)
        {
            if (ShaderChange == 1)
            {
                if (tempMaterial != null)
                {
                    DestroyImmediate(tempMaterial);
                }
                tempMaterial = new Material(shader);
                tempMaterial.hideFlags = HideFlags.None;
                if (SpriteRendererBool)
                {
                    CanvasSpriteRenderer.sharedMaterial = tempMaterial;
                }
                ShaderChange = 0;
            }
        }
 
        // The shared material is written directly, so any other renderer using the same material
        // takes these values too.
        Material mat = SpriteRendererBool ? CanvasSpriteRenderer.sharedMaterial : null;
        if (ActiveChange)
        {
            if (SpriteRendererBool)
            {
                // The shader receives 1 - _Alpha, so _Alpha 1 sends 0 and _Alpha 0.25 sends 0.75.
                mat.SetFloat(Alpha, 1-_Alpha);
                mat.SetFloat(Distortion, Heat);
                mat.SetFloat(Speed1, Speed);
            }
        }
    }
 
    private void OnDestroy()
    {
        // Cleanup here only happens in the editor outside play mode.
        if (Application.isEditor && !Application.isPlaying)
        {
            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }
            if (gameObject.activeSelf && defaultMaterial != null)
            {
                if (CanvasSpriteRenderer != null)
                {
                    CanvasSpriteRenderer.sharedMaterial = defaultMaterial;
                    CanvasSpriteRenderer.sharedMaterial.hideFlags = HideFlags.None;
                }
            }
        }
    }
 
    private void OnDisable()
    {
        // activeSelf is false when the whole object is being deactivated, so the default material
        // goes back only when this component alone is disabled.
        if (gameObject.activeSelf && defaultMaterial != null)
        {
            if (CanvasSpriteRenderer != null)
            {
                CanvasSpriteRenderer.sharedMaterial = defaultMaterial;
                CanvasSpriteRenderer.sharedMaterial.hideFlags = HideFlags.None;
            }
        }
    }
 
    private void OnEnable()
    {
        // save default material
        if (defaultMaterial == null)
        {
            // Made once per instance and kept across later enables.
            defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        }
        // If this is the first start, create a material set the shader
        if (ForceMaterial == null)
        {
            ActiveChange = true;
            tempMaterial = new Material(shader);
            tempMaterial.hideFlags = HideFlags.None;
            if (CanvasSpriteRenderer != null)
            {
                CanvasSpriteRenderer.sharedMaterial = tempMaterial;
            }
        }
        else
        {
            ForceMaterial.shader = shader;
            ForceMaterial.hideFlags = HideFlags.None;
            if (CanvasSpriteRenderer != null)
            {
                CanvasSpriteRenderer.sharedMaterial = ForceMaterial;
            }
        }
    }
}
