/*
 * Implements IPlayerPrefs over an in-memory ES3File stored in one file under the persistent path.
 * Loading reads the file (creating it as empty JSON if absent), strips and decrypts it when it
 * carries the crypt prefix, and parses it; on failure the file is copied aside and the .back copy
 * restored and retried, else a fresh store is used. Save encrypts the raw JSON, copies the old
 * file to .back and writes the prefixed result.
 */
using System;
using System.IO;
using System.Text;

using PS.SaveX;

using UnityEngine;

public class ES3SaveFile : IPlayerPrefs
{
    public ES3File ES
    {
        get
        {
            return es3;
        }
    }

    private ES3File es3;

    private readonly IFileSystem fileSystem;

    private readonly string saveGameSpecifier;

    /// <summary>
    /// Records whether the last loaded file had the crypt prefix; an unprefixed file is re-saved
    /// right after loading so it is stored encrypted.
    /// </summary>
    private bool isCrypted;

    public ES3SaveFile(string saveGameSpecifier)
    {
        fileSystem = FilesystemFactory.FileSystem;

        this.saveGameSpecifier = saveGameSpecifier;

        TryLoadingSavegame();
    }

    private bool TryLoadingSavegame()
    {
        // The settings serve for their in-memory location and their encoding; this class reads and
        // writes the file itself through fileSystem.
        ES3Settings s = new ES3Settings
        {
            location = ES3.Location.InternalMS
        };

        try
        {
            string cache = loadData();
            isCrypted = cache.StartsWith(_cryptIndicator);

            if (isCrypted)
            {
                cache = cache.Substring(_cryptIndicator.Length);

                // crypted data
                cache = decrypt(cache, _cryptPW);
            }

            // The string is turned into UTF-16 bytes and converted to the settings' encoding, so
            // ES3File parses the same text the string held.
            var defaultEncoding = new UnicodeEncoding();
            byte[] bytes = defaultEncoding.GetBytes(cache);
            byte[] betterConvertedBytes = Encoding.Convert(defaultEncoding, s.encoding, bytes);

            es3 = new ES3File(betterConvertedBytes, s);

            // After a successful load, the temporary copy left by a backup restore is no longer
            // needed.
            fileSystem.DeleteFile(TmpBackupFilePath);
        }
        catch (Exception)
        {
            // loading failed? data is corrupted or not existing at all. Does no matter.
            // take backup if it exists
            // otherwise overwrite main file

            string file = FilePath;
            string backup = BackupFilePath;
            string tmpBackup = TmpBackupFilePath;

            if (fileSystem.FileExists(file))
            {
                // The unreadable file is kept under a name with the current UTC tick count, so
                // successive failures don't overwrite each other.
                fileSystem.CopyFile(file, file + "_corrupted_" + DateTime.UtcNow.Ticks, true);
                fileSystem.DeleteFile(tmpBackup);
            }

            if (fileSystem.FileExists(backup))
            {
                // restore backup and try again
                fileSystem.CopyFile(backup, file, true);
                // Moving the backup out of .back bounds the retry: if the restored copy fails too,
                // the recursive call finds no backup and starts a fresh store.
                fileSystem.CopyFile(backup, tmpBackup, true);
                fileSystem.DeleteFile(backup);
                return TryLoadingSavegame();
            }

            // no backup? fresh new save game
            es3 = new ES3File(s);
            return true;
        }

        // Only files read without the prefix, including a newly created empty one, are rewritten
        // immediately in encrypted form.
        if (!isCrypted)
        {
            Save();
        }

        return true;
    }

    private string decrypt(string data, string pw)
    {
        return Helper.DecryptString(data, pw);
    }

    public bool HasKey(string key)
    {
        return es3.KeyExists(key);
    }

    public void DeleteKey(string key)
    {
        es3.DeleteKey(key);
    }

    public void DeleteAll()
    {
        es3.Clear();
    }

    public void Save()
    {
        string str = es3.LoadRawString();

        // A null or whitespace raw string is replaced by the empty JSON object so the next load
        // has something to parse.
        if (string.IsNullOrWhiteSpace(str))
        {
            str = defaultJson;
        }

        str = Helper.EncryptString(str, _cryptPW);

        string file = FilePath;

        // make backup if savefile already exists
        if (fileSystem.FileExists(file))
        {
            fileSystem.CopyFile(file, BackupFilePath, true);
        }

        // The prefix sits outside the encrypted text, which is how loading tells encrypted files
        // from plain ones.
        str = _cryptIndicator + str;
        fileSystem.WriteTextToFile(file, str);
    }

    /// <summary>
    /// Setters and getters only touch the in-memory ES3File; nothing reaches disk until Save.
    /// </summary>
    public void SetInt(string key, int val)
    {
        es3.Save(key, val);
    }

    public void SetLong(string key, long val)
    {
        es3.Save(key, val);
    }

    public void SetString(string key, string val)
    {
        es3.Save(key, val);
    }

    public void SetFloat(string key, float val)
    {
        es3.Save(key, val);
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return es3.Load(key, defaultValue);
    }

    public long GetLong(string key, long defaultValue = 0)
    {
        return es3.Load(key, defaultValue);
    }

    public string GetString(string key, string defaultValue = "")
    {
        return es3.Load(key, defaultValue);
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        return es3.Load(key, defaultValue);
    }

    private string loadData()
    {
        string file = FilePath;
        string directory = Path.GetDirectoryName(file);

        if (!fileSystem.DirectoryExists(directory))
        {
            Debug.Log("Creating base directory");

            fileSystem.CreateDirectory(directory);
        }

        if (!fileSystem.FileExists(file))
        {
            Debug.Log("Creating fresh savefile");

            fileSystem.WriteTextToFile(file, defaultJson);

            return defaultJson;
        }

        return fileSystem.ReadFileStream(file);
    }

    private const string _cryptIndicator = "--c|--";
    private const string _cryptPW = "SAVE_ENCRYPTION_KEY";

    private const string defaultJson = "{}";

    private string FilePath
    {
        get
        {
            return fileSystem.PersistentPath(null, saveGameSpecifier);
        }
    }

    private string BackupFilePath
    {
        get
        {
            return FilePath + ".back";
        }
    }

    private string TmpBackupFilePath
    {
        get
        {
            return BackupFilePath + ".tmp";
        }
    }

    private const bool shouldBeEncrypted = true;
}
