// Rewired stand-in: the action id <-> name table, read from the game's [ActionIdFieldInfo] constants (plain stand-in).
using System;
using System.Collections.Generic;
using System.Reflection;
using Rewired.Dev;

namespace Rewired
{
    internal static class ActionIds
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static string Key(int actionId)
        {
            if (!names.ContainsKey(actionId))
            {
                Scan();
            }
            return names.TryGetValue(actionId, out string name) ? name : "#" + actionId;
        }

        public static string Key(string actionName)
        {
            return actionName ?? "";
        }

        public static int Id(string actionName)
        {
            if (actionName == null)
            {
                return -1;
            }
            if (!ids.ContainsKey(actionName))
            {
                Scan();
            }
            return ids.TryGetValue(actionName, out int id) ? id : -1;
        }

        public static void Register(int id, string name)
        {
            names[id] = name;
            ids[name] = id;
        }

        private static void Scan()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!scanned.Add(assembly) || assembly.IsDynamic)
                {
                    continue;
                }
                string assemblyName = assembly.GetName().Name ?? "";
                if (assemblyName.StartsWith("System", StringComparison.Ordinal) || assemblyName.StartsWith("Microsoft", StringComparison.Ordinal)
                    || assemblyName == "mscorlib" || assemblyName == "netstandard" || assemblyName.StartsWith("xunit", StringComparison.Ordinal))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type type in types)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (field.FieldType != typeof(int))
                        {
                            continue;
                        }
                        var info = field.GetCustomAttribute<ActionIdFieldInfo>();
                        if (info == null)
                        {
                            continue;
                        }
                        int id = (int)field.GetValue(null);
                        Register(id, field.Name);
                        if (!string.IsNullOrEmpty(info.friendlyName) && !ids.ContainsKey(info.friendlyName))
                        {
                            ids[info.friendlyName] = id;
                        }
                    }
                }
            }
        }
    }
}
