// PS.SaveX stand-in: the file access that save files go through (working replacement).
namespace PS.SaveX
{
    public interface IFileSystem
    {
        string PersistentPath(string folder, string fileName);

        bool FileExists(string path);

        bool DirectoryExists(string path);

        void CreateDirectory(string path);

        void CopyFile(string sourcePath, string destinationPath, bool overwrite);

        void DeleteFile(string path);

        void WriteTextToFile(string path, string text);

        string ReadFileStream(string path);
    }
}
