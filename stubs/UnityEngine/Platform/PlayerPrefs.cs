// Unity engine stand-in: PlayerPrefs, kept in a real JSON file (playerprefs.json) under Application.persistentDataPath (working replacement).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        /// <summary>
        /// Unity keeps preferences in a platform store such as the registry or a plist file, while
        /// this stub keeps them as JSON in playerprefs.json under Application.persistentDataPath,
        /// and reloads them whenever that path changes.
        /// </summary>
        public static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static void EnsureLoaded()
        {
            string path = FilePath;
            if (loadedFrom == path)
            {
                return;
            }
            loadedFrom = path;
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        if (p.Value.ValueKind != JsonValueKind.Object || !p.Value.TryGetProperty("type", out var type) || !p.Value.TryGetProperty("value", out var value))
                        {
                            continue;
                        }
                        switch (type.GetString())
                        {
                            case "int":
                                values[p.Name] = value.GetInt32();
                                break;
                            case "float":
                                values[p.Name] = value.ValueKind == JsonValueKind.String ? float.Parse(value.GetString(), CultureInfo.InvariantCulture) : value.GetSingle();
                                break;
                            default:
                                values[p.Name] = value.GetString() ?? "";
                                break;
                        }
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException)
            {
                Debug.LogWarning($"PlayerPrefs: could not read {path}: {e.Message}");
            }
        }

        private static void Write()
        {
            string path = FilePath;
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (var pair in values)
                    {
                        writer.WriteStartObject(pair.Key);
                        switch (pair.Value)
                        {
                            case int i:
                                writer.WriteString("type", "int");
                                writer.WriteNumber("value", i);
                                break;
                            case float f:
                                writer.WriteString("type", "float");
                                if (float.IsFinite(f))
                                {
                                    writer.WriteNumber("value", f);
                                }
                                else
                                {
                                    writer.WriteString("value", f.ToString(CultureInfo.InvariantCulture));
                                }
                                break;
                            default:
                                writer.WriteString("type", "string");
                                writer.WriteString("value", (string)pair.Value);
                                break;
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndObject();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        private static void Set(string key, object value)
        {
            EnsureLoaded();
            values[key ?? ""] = value;
            // Each Set, DeleteKey and DeleteAll writes the whole file at once here, whereas Unity
            // holds changes in memory until Save is called or the application quits.
            Write();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            EnsureLoaded();
            return values.TryGetValue(key ?? "", out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            EnsureLoaded();
            return values.TryGetValue(key ?? "", out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            EnsureLoaded();
            return values.TryGetValue(key ?? "", out var v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return values.ContainsKey(key ?? "");
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            if (values.Remove(key ?? ""))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            values.Clear();
            Write();
        }

        public static void Save()
        {
            EnsureLoaded();
            Write();
        }
    }
}
