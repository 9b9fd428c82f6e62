// PS.SaveX stand-in: IFileSystem over real files under Application.persistentDataPath (working replacement).
using System.IO;
using System.Text;
using UnityEngine;

namespace PS.SaveX
{
    public partial class LocalFileSystem : IFileSystem
    {
        public string PersistentPath(string folder, string fileName)
        {
            string root = Application.persistentDataPath;
            if (!string.IsNullOrEmpty(folder))
            {
                root = Path.Combine(root, folder);
            }
            return string.IsNullOrEmpty(fileName) ? root : Path.Combine(root, fileName);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void CopyFile(string sourcePath, string destinationPath, bool overwrite)
        {
            File.Copy(sourcePath, destinationPath, overwrite);
        }

        public void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void WriteTextToFile(string path, string text)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            string tmp = path + ".writing";
            File.WriteAllText(tmp, text, Encoding.UTF8);
            File.Move(tmp, path, true);
        }

        public string ReadFileStream(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
