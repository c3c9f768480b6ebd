/*
 * Wraps System.IO file and directory operations behind IFileSystemService. Several operations have
 * a Try form that catches every exception and returns a bool or a FluentResults Result, the Result
 * forms also logging the error; the plain forms let exceptions propagate. The class keeps no state
 * beyond its logger, so calls need no order. Several methods overwrite or create silently: copies
 * and stream saves overwrite, directory creation adds missing parents, and directory deletion is
 * recursive.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using FluentResults;
using NLog;
using Calvelix.Utilities.Extensions;

namespace Calvelix.Utilities.FileSystem;

public class FileSystemService : IFileSystemService
{
    /// <summary>
    /// Only the Result-returning Try methods write to this logger.
    /// </summary>
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Returns true when the file was deleted or did not exist, and false only when the callback or
    /// the delete throws; the callback runs only for an existing file, just before deletion.
    /// </summary>
    public bool TryDelete(
        string fileToDelete,
        Action? actionBeforeDelete = default
    )
    {
        try
        {
            if (FileExists(fileToDelete))
            {
                actionBeforeDelete?.Invoke();
                File.Delete(fileToDelete);
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Lists only top-level files; the filter runs lazily during the loop, so the first exception
    /// stops it, leaves earlier deletions in place and reaches onError once.
    /// </summary>
    public void TryDeleteByPredicate(
        string folderPath,
        Func<FileInfo, bool> fileFilter,
        Action<Exception> onError
        )
    {
        try
        {
            var di = new DirectoryInfo(folderPath);
            
            var files = di.GetFiles()
                .Where(fileFilter);
            
            foreach (var fi in files) {
                File.Delete(fi.FullName);
            }
        }
        catch (Exception exp)
        {
            onError(exp);
        }
    }

    public bool FileExists(
        string filePath
    )
    {
        // Null or blank paths return false without touching the disk.
        return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
    }
    
    public bool DirectoryExists(
        string directoryPath
    )
    {
        return Directory.Exists(directoryPath);
    }
    
    /// <summary>
    /// Returns false on any exception, including an existing destination, since the two-argument
    /// File.Move does not overwrite.
    /// </summary>
    public bool TryMove(string sourcePath, string destinationPath)
    {
        try
        {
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

    public string Rename(
        string filePath,
        string newFileNameWithExtension
    )
    {
        // Keeps the original directory; a bare file name has no directory part, so the new path is
        // just the new name, relative to the current directory.
        var newPath = Path.Combine(Path.GetDirectoryName(filePath) ?? string.Empty, newFileNameWithExtension);

        File.Move(filePath, newPath);

        return newPath;
    }

    public Result<string> TryCopyToDirectory(
        string sourceFile,
        string destinationDirectory
    )
    {
        try
        {
            // A successful path converts implicitly to Result<string>; a failure is logged and
            // returned carrying only the exception message.
            return CopyToDirectory(sourceFile, destinationDirectory);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to copy {sourceFile} to {destinationDirectory}");
            return Result.Fail(e.Message);
        }
    }

    public string CopyToDirectory(
        string sourceFile,
        string destinationDirectory
        )
    {
        var fileInfo = new FileInfo(sourceFile);
        // Creates the destination and any missing parents first, so the copy cannot fail on a
        // missing folder.
        EnsureDirectoryExists(destinationDirectory);

        var destinationPath = Path.Combine(destinationDirectory, fileInfo.Name);
        
        // Overwrites a same-named file; copying in/a.txt into out yields out/a.txt.
        File.Copy(sourceFile, destinationPath, true);

        return destinationPath;
    }

    public void CopyForce(
        string sourcePath,
        string destinationPath
    )
    {
        File.Copy(sourcePath, destinationPath, true);
    }
    
    /// <summary>
    /// Any failure, whether a missing file, an access error or malformed data, yields an empty
    /// string.
    /// </summary>
    public string GetShortcutTarget(
        string file
    )
    {
        try
        {
            // Not disposed here; the parser's BinaryReader closes the stream when it finishes or
            // throws.
            var fileStream = File.Open(file, FileMode.Open, FileAccess.Read);
            return ShortcutPathParser.TargetPath(fileStream);
        }
        catch
        {
            return string.Empty;
        }
    }
    
    public string[] GetFiles(
        string directoryPath
    )
    {
        return Directory.GetFiles(directoryPath);
    }
    
    public string[] GetFiles(
        string directoryPath,
        string searchPattern
    )
    {
        return Directory.GetFiles(directoryPath, searchPattern);
    }
    
    public Result<FileDetails> TryGetFileDetails(
        string filePath
    )
    {
        try
        {
            return GetFileDetails(filePath);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to get file info {filePath}");
            return Result.Fail(e.Message);
        }
    }

    public FileDetails GetFileDetails(
        string filePath
        )
    {
        var fileInfo = new FileInfo(filePath);
        
        // CreationTime is taken in UTC and Path is the caller's string unchanged; FileInfo.Length
        // throws for a missing file, which TryGetFileDetails turns into a failed Result.
        return new FileDetails
        {
            CreationTime = fileInfo.CreationTimeUtc,
            Name = fileInfo.Name,
            SizeInBytes = fileInfo.Length,
            Path = filePath,
            Extension = Path.GetExtension(filePath)
        };
    }

    public long GetDirectorySizeInBytes(string directoryPath, bool includeSubDirectories = true)
    {
        // A missing directory contributes nothing, so its size is 0 instead of an exception.
        return EnumerateDirectoryFiles(directoryPath, includeSubDirectories)
            .Sum(f => f.Length);
    }

    public long GetFileSizeInBytes(string filePath)
    {
        return new FileInfo(filePath).Length;
    }

    public void EnsureDirectoryExists(
        string directoryPath
    )
    {
        Directory.CreateDirectory(directoryPath);
    }

    public void DeleteDirectory(
        string directoryPath
    )
    {
        Directory.Delete(directoryPath, true);
    }

    public void Save(
        string path,
        string content
    )
    {
        File.WriteAllText(path, content);
    }
    
    public void Save(
        string path,
        byte[] content
    )
    {
        File.WriteAllBytes(path, content);
    }
    
    public async Task SaveAsync(
        string path,
        string content,
        CancellationToken token = default
    )
    {
        await File.WriteAllTextAsync(path, content, token);
    }
    
    public async Task SaveAsync(
        string path,
        byte[] content
    )
    {
        await File.WriteAllBytesAsync(path, content);
    }
    
    public void CreateZipFromDirectory(
        string sourceDirectoryName,
        string destinationArchiveFileName
    )
    {
        // Throws if the archive file already exists.
        ZipFile.CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName);
    }

    public async Task Save(
        string path,
        Stream stream
    )
    {
        // FileMode.Create overwrites any existing file, and copying starts at the source stream's
        // current position.
        await using var fileStream = new FileStream(path, FileMode.Create);
        await stream.CopyToAsync(fileStream);
    }
    
    public void Save(
        string path,
        string content,
        FileAttributes attributes
    )
    {
        using (var stream = new StreamWriter(path, false))
        {
            // WriteLine appends a line terminator after the content, unlike the other Save
            // overloads.
            stream.WriteLine(content);
        }
        // Attributes are set after writing, so a ReadOnly attribute given here does not block this
        // call's own write.
        File.SetAttributes(path, attributes);
    }
    
    public string GetUniqueFilePath(
        string originalPath
    )
    {
        var counter = 1;

        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(originalPath);
        var extension = Path.GetExtension(originalPath);
        var directory = Path.GetDirectoryName(originalPath) ?? string.Empty;
        var uniquePath = originalPath;

        // Tries name(1), name(2) and so on: with report.txt and report(1).txt present, it returns
        // report(2).txt in the same folder; a free original path is returned unchanged.
        while (File.Exists(uniquePath))
        {
            var newName = $"{fileNameWithoutExtension}({counter++})";
            uniquePath = Path.Combine(directory, newName + extension);
        }

        return uniquePath;
    }

    public string GetDriveLetter(
        string path
    )
    {
        if (string.IsNullOrWhiteSpace(path)) return string.Empty;

        var pathRoot = Path.GetPathRoot(path);
        
        if (string.IsNullOrWhiteSpace(pathRoot)) return string.Empty;

        // Only a root whose second character is a colon yields a drive, so C:\temp gives C:, while
        // a UNC or Unix root gives an empty string.
        return pathRoot.Length >= 2 && pathRoot[1] == ':' ? pathRoot[..2] : string.Empty;
    }

    public async Task<string> ReadAsync(
        string path
    )
    {
        return await File.ReadAllTextAsync(path);
    }

    /// <summary>
    /// Breadth-first walk over an explicit queue that yields files lazily; missing folders are
    /// skipped, and subfolders are queued only when includeSubDirectories is set.
    /// </summary>
    private static IEnumerable<FileInfo> EnumerateDirectoryFiles(string directoryPath, bool includeSubDirectories)
    {
        var directory = new DirectoryInfo(directoryPath);
        var directories = new Queue<DirectoryInfo>(Enumerable.Repeat(directory, 1));

        while (directories.Count > 0)
        {
            var currentDirectory = directories.Dequeue();

            if (!currentDirectory.Exists)
                continue;

            foreach (var file in currentDirectory.EnumerateFiles("*"))
            {
                yield return file;
            }

            var directoriesToAdd = includeSubDirectories  
                ? currentDirectory.EnumerateDirectories()
                : Array.Empty<DirectoryInfo>();

            directoriesToAdd.ForEach(d => directories.Enqueue(d));
        }
    }
}
