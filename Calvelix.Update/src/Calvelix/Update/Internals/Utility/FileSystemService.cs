using System.IO;

namespace Calvelix.Update.Internals.Utility
{
    internal class FileSystemService : IFileSystemService
    {
        public bool FileExists(string path) => File.Exists(path);

        public void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
