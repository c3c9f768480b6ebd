/*
 * Wraps System.IO file and directory calls behind IFileSystemService. The Try methods run the
 * matching throwing method and turn any exception into false, with a zero size where one is
 * returned. The plain methods let exceptions reach the caller. CopyToDirectory, Rename and
 * GetUniqueFilePath build destination paths from the source name and directory, and
 * GetShortcutTarget reads a shortcut file through ShortcutPathParser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static System.IO.File;
using static System.IO.Path;
using static System.String;
using static Calvelix.Utilities.Constants.FileTypeConstants;

namespace Calvelix.Utilities.FileSystem
{
    public class FileSystemService : IFileSystemService
    {
        public bool TryDelete(string fileToDelete)
        {
            try
            {
                // A missing or blank path is not an error: nothing is deleted and the result is
                // still true.
                if (FileExists(fileToDelete))
                {
                    File.Delete(fileToDelete);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool FileExists(string filePath)
        {
            // Blank paths give false without touching the disk.
            return !IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
        }

        public bool DirectoryExists(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public bool TryMove(string sourcePath, string destinationPath)
        {
            try
            {
                // File.Move throws when the destination already exists, so that case also gives
                // false here.
                Move(sourcePath, destinationPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Move(string sourcePath, string destinationPath)
        {
            File.Move(sourcePath, destinationPath);
        }

        public string Rename(string filePath, string newFileNameWithExtension)
        {
            var directory = GetDirectoryName(filePath);

            // GetDirectoryName gives null for a root path, so the new name is then combined with
            // an empty directory and the file moves to a path relative to the current directory.
            directory ??= string.Empty;
            var path = Combine(directory, newFileNameWithExtension);

            File.Move(filePath, path);

            return path;
        }

        // Copy source file to destination, if destination directory does not exist, it will be created
        public string CopyToDirectory(string sourceFile, string destinationDirectory)
        {
            var destinationFileName = new FileInfo(sourceFile).Name;

            // Created first, because File.Copy does not create missing directories.
            EnsureDirectoryExists(destinationDirectory);

            var destinationFile = Combine(destinationDirectory, destinationFileName);

            // Overwrite is true, so an existing file with the same name is replaced.
            File.Copy(sourceFile, destinationFile, true);

            return destinationFile;
        }

        public bool IsDirectory(string path)
        {
            return Directory.Exists(path);
        }

        public bool IsFile(string path)
        {
            return File.Exists(path);
        }

        public string GetShortcutTarget(string path)
        {
            try
            {
                using var fsStream = File.Open(path, FileMode.Open, FileAccess.Read);
                return ShortcutPathParser.TargetPath(fsStream);
            } 
            catch 
            {
                // Any failure, in opening or in parsing, gives an empty string instead of an
                // exception.
                return Empty;
            }
        }

        public IEnumerable<string> EnumerateDirectories(string directoryPath)
        {
            // Returns only the top-level directories, all read at once into an array.
            return Directory.GetDirectories(directoryPath);
        }

        public string[] GetFiles(string directoryPath)
        {
            return Directory.GetFiles(directoryPath);
        }

        public bool TryGetFileSizeInBytes(string filePath, out long size)
        {
            try
            {
                size = GetFileSizeInBytes(filePath);
                return true;
            }
            catch
            {
                size = 0;
                return false;
            }
        }

        public long GetFileSizeInBytes(string filePath)
        {
            return new FileInfo(filePath).Length;
        }

        public bool TryEnsureDirectoryExists(string directoryPath)
        {
            try
            {
                EnsureDirectoryExists(directoryPath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void EnsureDirectoryExists(string directoryPath)
        {
            // Also creates missing parent directories, and does nothing if the directory already
            // exists.
            Directory.CreateDirectory(directoryPath);
        }

        public void Save(string path, string content)
        {
            File.WriteAllText(path, content);
        }

        public string GetUniqueFilePath(string originalPath)
        {
            var numberExtension       = 1;
            var filenameWithoutExt    = GetFileNameWithoutExtension(originalPath);
            var extension             = GetExtension(originalPath);
            var directory             = GetDirectoryName(originalPath) ?? string.Empty;
            var modifiedPath          = originalPath;

            // For an existing C:\d\a.txt and suffix S, this tries C:\d\aS1.txt, then aS2.txt, and
            // so on. Each number is added to the original base name, not to the previous try.
            while (File.Exists(modifiedPath))
            {
                var fileName = $"{filenameWithoutExt}{OriginalFilenameSuffix}{numberExtension++}";
                modifiedPath = Combine(directory, fileName) + extension;
            }

            return modifiedPath;
        }
    }
}
