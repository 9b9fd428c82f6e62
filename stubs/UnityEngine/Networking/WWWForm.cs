// Unity engine stand-in: WWWForm, a URL-encoded or multipart form body (working replacement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class WWWForm
    {
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
        private readonly string boundary = "----form" + Guid.NewGuid().ToString("N");

        private bool Multipart => fields.Any(f => f.fileName != null);

        public void AddField(string fieldName, string value)
        {
            fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            fields.Add((fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, null));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = Multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!Multipart)
                {
                    var text = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data))));
                    return Encoding.UTF8.GetBytes(text);
                }
                using (var stream = new MemoryStream())
                {
                    void Write(string s)
                    {
                        var bytes = Encoding.UTF8.GetBytes(s);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    foreach (var f in fields)
                    {
                        Write("--" + boundary + "\r\n");
                        if (f.fileName != null)
                        {
                            Write($"Content-Disposition: form-data; name=\"{f.name}\"; filename=\"{f.fileName}\"\r\nContent-Type: {f.mimeType}\r\n\r\n");
                        }
                        else
                        {
                            Write($"Content-Disposition: form-data; name=\"{f.name}\"\r\n\r\n");
                        }
                        stream.Write(f.data, 0, f.data.Length);
                        Write("\r\n");
                    }
                    Write("--" + boundary + "--\r\n");
                    return stream.ToArray();
                }
            }
        }
    }
}
