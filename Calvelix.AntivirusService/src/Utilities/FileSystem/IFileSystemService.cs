/*
 * Gathers file and directory operations behind one interface. Several operations come in pairs: a
 * Try form reports the outcome as a bool, and a plain form returns no such flag. Examples are
 * TryDelete, TryMove with Move, TryGetFileSizeInBytes with GetFileSizeInBytes, and
 * TryEnsureDirectoryExists with EnsureDirectoryExists. Save differs from most members because its
 * own summary says it creates the directory.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.FileSystem
{
    public interface IFileSystemService
    {
        bool TryDelete(string fileToDelete);

        bool FileExists(string filePath);

        bool DirectoryExists(string directoryPath);

        bool TryMove(string sourcePath, string destinationPath);

        void Move(string sourcePath, string destinationPath);

        /// <summary>
        /// Takes only the new file name with its extension, not a full path, and returns a string.
        /// </summary>
        string Rename(string filePath, string newFileNameWithExtension);

        string CopyToDirectory(string sourceFile, string destinationDirectory);

        bool IsDirectory(string path);

        bool IsFile(string path);

        string GetShortcutTarget(string file);

        IEnumerable<string> EnumerateDirectories(string directoryPath);

        string[] GetFiles(string directoryPath);

        bool TryGetFileSizeInBytes(string filePath, out long size);

        long GetFileSizeInBytes(string filePath);

        bool TryEnsureDirectoryExists(string directoryPath);

        void EnsureDirectoryExists(string directoryPath);

        /// <summary>
        /// Will create directory if it doesn't exist
        /// </summary>
        void Save(string path, string content);

        string GetUniqueFilePath(string originalPath);
    }
}
