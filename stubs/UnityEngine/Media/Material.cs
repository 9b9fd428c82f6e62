// Unity engine stand-in: Material, a shader and a table of property values that are kept and read back; nothing is drawn (plain stand-in).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");
        private Dictionary<int, object> properties = new Dictionary<int, object>();
        private HashSet<string> keywords = new HashSet<string>();
        [SerializeField] private Shader materialShader;
        [SerializeField] private int materialRenderQueue = -1;

        public Material(Shader shader)
        {
            materialShader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            CopyFrom(source);
            name = source != null ? source.name : "";
        }

        private void CopyFrom(Material source)
        {
            if (source == null)
            {
                return;
            }
            materialShader = source.materialShader;
            materialRenderQueue = source.materialRenderQueue;
            properties = new Dictionary<int, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader
        {
            get
            {
                return materialShader;
            }
            set
            {
                materialShader = value;
            }
        }

        public int renderQueue
        {
            get
            {
                return materialRenderQueue >= 0 ? materialRenderQueue : (materialShader != null ? materialShader.renderQueue : 2000);
            }
            set
            {
                materialRenderQueue = value;
            }
        }

        public Color color
        {
            get
            {
                return GetColor(ColorId);
            }
            set
            {
                SetColor(ColorId, value);
            }
        }

        public Texture mainTexture
        {
            get
            {
                return GetTexture(MainTexId);
            }
            set
            {
                SetTexture(MainTexId, value);
            }
        }

        public Vector2 mainTextureOffset
        {
            get
            {
                return GetTextureOffset(MainTexId);
            }
            set
            {
                SetTextureOffset(MainTexId, value);
            }
        }

        public Vector2 mainTextureScale
        {
            get
            {
                return GetTextureScale(MainTexId);
            }
            set
            {
                SetTextureScale(MainTexId, value);
            }
        }

        public string[] shaderKeywords
        {
            get
            {
                return keywords.ToArray();
            }
            set
            {
                keywords = new HashSet<string>(value ?? new string[0]);
            }
        }

        private T Get<T>(int id, T fallback)
        {
            return properties.TryGetValue(id, out var v) && v is T t ? t : fallback;
        }

        public bool HasProperty(string name)
        {
            return HasProperty(Shader.PropertyToID(name));
        }

        public bool HasProperty(int nameID)
        {
            return materialShader != null || properties.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            properties[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            if (properties.TryGetValue(nameID, out var v) && v is int i)
            {
                return i;
            }
            return Get(nameID, 0f);
        }

        public void SetInt(string name, int value)
        {
            SetInt(Shader.PropertyToID(name), value);
        }

        public void SetInt(int nameID, int value)
        {
            properties[nameID] = (float)value;
        }

        public int GetInt(string name)
        {
            return GetInt(Shader.PropertyToID(name));
        }

        public int GetInt(int nameID)
        {
            return (int)GetFloat(nameID);
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            properties[nameID] = value;
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            if (properties.TryGetValue(nameID, out var v) && v is Vector4 vec)
            {
                return vec;
            }
            return Get(nameID, nameID == ColorId ? Color.white : Color.clear);
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            properties[nameID] = value;
        }

        public Vector4 GetVector(string name)
        {
            return GetVector(Shader.PropertyToID(name));
        }

        public Vector4 GetVector(int nameID)
        {
            if (properties.TryGetValue(nameID, out var v) && v is Color c)
            {
                return c;
            }
            return Get(nameID, Vector4.zero);
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            properties[nameID] = value;
        }

        public Texture GetTexture(string name)
        {
            return GetTexture(Shader.PropertyToID(name));
        }

        public Texture GetTexture(int nameID)
        {
            return Get<Texture>(nameID, null);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            SetTextureOffset(Shader.PropertyToID(name), value);
        }

        public void SetTextureOffset(int nameID, Vector2 value)
        {
            properties[Shader.PropertyToID(Shader.PropertyName(nameID) + "_ST.offset")] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return GetTextureOffset(Shader.PropertyToID(name));
        }

        public Vector2 GetTextureOffset(int nameID)
        {
            return Get(Shader.PropertyToID(Shader.PropertyName(nameID) + "_ST.offset"), Vector2.zero);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            SetTextureScale(Shader.PropertyToID(name), value);
        }

        public void SetTextureScale(int nameID, Vector2 value)
        {
            properties[Shader.PropertyToID(Shader.PropertyName(nameID) + "_ST.scale")] = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            return GetTextureScale(Shader.PropertyToID(name));
        }

        public Vector2 GetTextureScale(int nameID)
        {
            return Get(Shader.PropertyToID(Shader.PropertyName(nameID) + "_ST.scale"), Vector2.one);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat != null)
            {
                properties = new Dictionary<int, object>(mat.properties);
                keywords = new HashSet<string>(mat.keywords);
            }
        }
    }
}
