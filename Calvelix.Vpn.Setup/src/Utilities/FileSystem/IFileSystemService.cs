/*
 * Declares file system helpers, some in a Try form that returns a bool; TryGetFileSizeInBytes
 * returns the size through an out parameter. The non-Try counterparts for moving, reading a size
 * and creating a directory return no success flag. Other members test whether a path exists or is
 * a file or directory, rename or copy a file and return a string path, and read a shortcut target
 * as a nullable string. The rest list directories and files, save text content, and build a unique
 * file path from an original one.
 */
namespace Calvelix.Utilities.FileSystem
{
    public interface IFileSystemService
    {
        bool TryDelete(string fileToDelete);
        bool FileExists(string filePath);

        bool DirectoryExists(string directoryPath);

        bool TryMove(string sourcePath, string destinationPath);

        void Move(string sourcePath, string destinationPath);

        string Rename(string filePath, string newFileNameWithExtension);

        string CopyToDirectory(string sourceFile, string destinationDirectory);

        bool IsDirectory(string path);

        bool IsFile(string path);

        string? GetShortcutTarget(string file);

        IEnumerable<string> EnumerateDirectories(string directoryPath);

        string[] GetFiles(string directoryPath);

        bool TryGetFileSizeInBytes(string filePath, out long size);

        long GetFileSizeInBytes(string filePath);

        bool TryEnsureDirectoryExists(string directoryPath);

        void EnsureDirectoryExists(string directoryPath);

        void Save(string path, string content);

        string GetUniqueFilePath(string originalPath);
    }
}
