// PS.SaveX stand-in: the shared save files, made by the game's IPlayerPrefs implementation when it has one (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace PS.SaveX
{
    public static partial class SaveFactory
    {
        public const string SaveFileName = "SaveFile.sav";
        public const string CryptedSaveFileName = "CryptedSaveFile.sav";

        private static IPlayerPrefs saveFile;
        private static IPlayerPrefs cryptedSaveFile;

        static SaveFactory()
        {
            EngineLoop.ResetHooks += Reset;
            // As with the engine's player prefs, what the game set is written when it quits.
            Application.quitting += () =>
            {
                saveFile?.Save();
                cryptedSaveFile?.Save();
            };
        }

        // Makes a save file from its file name and whether it is to be encrypted; when unset, the one
        // IPlayerPrefs class outside this library with a (string) constructor is used, else JsonSaveFile.
        public static Func<string, bool, IPlayerPrefs> Creator { get; set; }

        public static IPlayerPrefs SaveFile
        {
            get
            {
                return saveFile ?? (saveFile = Create(SaveFileName, false));
            }
        }

        public static IPlayerPrefs CryptedSaveFile
        {
            get
            {
                return cryptedSaveFile ?? (cryptedSaveFile = Create(CryptedSaveFileName, true));
            }
        }

        // Forgets the loaded files, so the next access reads them from disk again.
        public static void Reset()
        {
            saveFile = null;
            cryptedSaveFile = null;
        }

        private static IPlayerPrefs Create(string fileName, bool crypted)
        {
            if (Creator != null)
            {
                return Creator(fileName, crypted);
            }
            Type implementation = FindImplementation();
            if (implementation != null)
            {
                return (IPlayerPrefs)Activator.CreateInstance(implementation, fileName);
            }
            return new JsonSaveFile(fileName, crypted);
        }

        private static Type FindImplementation()
        {
            foreach (var assembly in CandidateAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var found = types.FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(IPlayerPrefs).IsAssignableFrom(t)
                    && t.GetConstructor(new[] { typeof(string) }) != null);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // The loaded assemblies built against this library, and the ones they reference that are too.
        private static List<Assembly> CandidateAssemblies()
        {
            var own = typeof(SaveFactory).Assembly;
            string ownName = own.GetName().Name;
            var result = new List<Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            var seen = new HashSet<string>();
            while (queue.Count > 0)
            {
                var assembly = queue.Dequeue();
                if (assembly == own || !seen.Add(assembly.FullName))
                {
                    continue;
                }
                var references = assembly.GetReferencedAssemblies();
                if (!references.Any(n => n.Name == ownName))
                {
                    continue;
                }
                result.Add(assembly);
                foreach (var reference in references)
                {
                    try
                    {
                        queue.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }
    }
}
