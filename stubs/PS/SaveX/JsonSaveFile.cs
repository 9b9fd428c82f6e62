// PS.SaveX stand-in: the library's own save file, keys kept in memory and written as JSON (optionally encrypted) through IFileSystem (working replacement).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace PS.SaveX
{
    public partial class JsonSaveFile : IPlayerPrefs
    {
        private const string CryptIndicator = "--c|--";

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly IFileSystem fileSystem;
        private readonly bool crypted;

        public JsonSaveFile(string saveGameSpecifier, bool crypted)
        {
            fileSystem = FilesystemFactory.FileSystem;
            this.crypted = crypted;
            FilePath = fileSystem.PersistentPath(null, saveGameSpecifier);
            Load();
        }

        public string FilePath { get; }

        private void Load()
        {
            if (!fileSystem.FileExists(FilePath))
            {
                return;
            }
            try
            {
                string text = fileSystem.ReadFileStream(FilePath);
                if (text.StartsWith(CryptIndicator, StringComparison.Ordinal))
                {
                    text = Helper.DecryptString(text.Substring(CryptIndicator.Length), null);
                }
                var loaded = JsonSerializer.Deserialize<Dictionary<string, string>>(text);
                if (loaded != null)
                {
                    foreach (var pair in loaded)
                    {
                        values[pair.Key] = pair.Value;
                    }
                }
            }
            catch (Exception)
            {
                values.Clear();
            }
        }

        public bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public void DeleteAll()
        {
            values.Clear();
        }

        public void Save()
        {
            string text = JsonSerializer.Serialize(values);
            if (crypted)
            {
                text = CryptIndicator + Helper.EncryptString(text, null);
            }
            fileSystem.WriteTextToFile(FilePath, text);
        }

        public void SetInt(string key, int val)
        {
            values[key] = val.ToString(CultureInfo.InvariantCulture);
        }

        public void SetLong(string key, long val)
        {
            values[key] = val.ToString(CultureInfo.InvariantCulture);
        }

        public void SetString(string key, string val)
        {
            values[key] = val;
        }

        public void SetFloat(string key, float val)
        {
            values[key] = val.ToString("R", CultureInfo.InvariantCulture);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public long GetLong(string key, long defaultValue = 0)
        {
            return values.TryGetValue(key, out var s) && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var s) && s != null ? s : defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            return values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }
    }
}
