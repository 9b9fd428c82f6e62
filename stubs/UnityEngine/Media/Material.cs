// Unity engine stand-in: Material, a shader and a table of property values that are kept and read back; nothing is drawn (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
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

        private T Get<T>(int id, T fallback)
        {
            return properties.TryGetValue(id, out var v) && v is T t ? t : fallback;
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
    }
}
