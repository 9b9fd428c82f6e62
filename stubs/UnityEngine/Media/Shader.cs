// Unity engine stand-in: Shader, found by name, and the stable property ids; nothing is compiled or drawn (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> propertyNames = new Dictionary<int, string>();
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        private static readonly HashSet<string> globalKeywords = new HashSet<string>();

        public static int PropertyToID(string name)
        {
            name = name ?? "";
            if (!propertyIds.TryGetValue(name, out int id))
            {
                id = 1000 + propertyIds.Count;
                propertyIds[name] = id;
                propertyNames[id] = name;
            }
            return id;
        }

        internal static string PropertyName(int id)
        {
            return propertyNames.TryGetValue(id, out var n) ? n : id.ToString();
        }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!shaders.TryGetValue(name, out var shader) || shader == null)
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }

        public bool isSupported => true;

        public int renderQueue { get; set; } = 2000;

        public static void SetGlobalFloat(string name, float value)
        {
            globals[PropertyToID(name)] = value;
        }

        public static void SetGlobalFloat(int nameID, float value)
        {
            globals[nameID] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            return globals.TryGetValue(PropertyToID(name), out var v) && v is float f ? f : 0f;
        }

        public static float GetGlobalFloat(int nameID)
        {
            return globals.TryGetValue(nameID, out var v) && v is float f ? f : 0f;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            globals[PropertyToID(name)] = value;
        }

        public static void SetGlobalColor(int nameID, Color value)
        {
            globals[nameID] = value;
        }

        public static Color GetGlobalColor(string name)
        {
            return globals.TryGetValue(PropertyToID(name), out var v) && v is Color c ? c : Color.clear;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            globals[PropertyToID(name)] = value;
        }

        public static void SetGlobalVector(int nameID, Vector4 value)
        {
            globals[nameID] = value;
        }

        public static void EnableKeyword(string keyword)
        {
            globalKeywords.Add(keyword);
        }

        public static void DisableKeyword(string keyword)
        {
            globalKeywords.Remove(keyword);
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            return globalKeywords.Contains(keyword);
        }
    }
}
