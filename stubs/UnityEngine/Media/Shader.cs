// Unity engine stand-in: Shader, found by name, and the stable property ids; nothing is compiled or drawn (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> propertyNames = new Dictionary<int, string>();
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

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

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Any non-empty name yields a shader here, created on first request, unlike Unity,
            // which returns null when no shader of that name is found.
            if (!shaders.TryGetValue(name, out var shader) || shader == null)
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }
}
