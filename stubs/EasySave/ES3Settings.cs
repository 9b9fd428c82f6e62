// Easy Save 3 stand-in: ES3Settings, where and how an ES3File is stored (working replacement).
using System.IO;
using System.Text;
using UnityEngine;

public partial class ES3Settings
{
    public const string DefaultPath = "SaveFile.es3";

    public ES3.Location location = ES3.Location.File;

    public string path = DefaultPath;

    public ES3.Format format = ES3.Format.JSON;

    public Encoding encoding = new UTF8Encoding(false);

    public ES3Settings()
    {
    }

    public ES3Settings(string path)
    {
        this.path = path;
    }

    public ES3Settings(string path, ES3Settings settings)
    {
        if (settings != null)
        {
            location = settings.location;
            format = settings.format;
            encoding = settings.encoding;
        }
        this.path = path;
    }

    public string FullPath
    {
        get
        {
            string p = string.IsNullOrEmpty(path) ? DefaultPath : path;
            if (Path.IsPathRooted(p))
            {
                return p;
            }
            return Path.Combine(Application.persistentDataPath, p);
        }
    }
}
