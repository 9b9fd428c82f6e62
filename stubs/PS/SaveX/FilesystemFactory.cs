// PS.SaveX stand-in: gives out the file system the save files use (working replacement).
namespace PS.SaveX
{
    public static partial class FilesystemFactory
    {
        private static IFileSystem fileSystem;

        public static IFileSystem FileSystem
        {
            get
            {
                return fileSystem ?? (fileSystem = new LocalFileSystem());
            }
            set
            {
                fileSystem = value;
            }
        }
    }
}
