// Unity engine stand-in: Resources, with no asset folders (Load gives null) and FindObjectsOfTypeAll over the objects in memory (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Load always returns null in this stub, unlike Unity, which loads assets placed under
            // Resources folders.
            return null;
        }

        public static Object Load(string path)
        {
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                found.AddRange(ScriptableObject.Live.Where(s => type.IsInstanceOfType(s) && s));
                return found.ToArray();
            }
            foreach (var go in GameObject.AllLive.ToList())
            {
                if (!go)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                    continue;
                }
                foreach (var c in go.ComponentList)
                {
                    if (type.IsInstanceOfType(c) && c)
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
