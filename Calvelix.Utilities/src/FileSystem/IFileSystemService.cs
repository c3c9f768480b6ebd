/*
 * Declares the file and directory operations used behind one abstraction: existence checks,
 * deletion, moving, renaming, copying, listing, size and detail queries, zipping, and saving or
 * reading content. Members named Try report their outcome through a bool or Result return, or
 * through a callback. Most of their counterparts return plain values or nothing.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Utilities.FileSystem;

public interface IFileSystemService
{
    /// <summary>
    /// actionBeforeDelete may be omitted; the bool return is the only outcome signal.
    /// </summary>
    bool TryDelete(string fileToDelete, Action? actionBeforeDelete = null);

    /// <summary>
    /// Returns nothing; fileFilter selects which FileInfo entries are targeted, and each exception
    /// is handed to onError.
    /// </summary>
    void TryDeleteByPredicate(string folderPath, Func<FileInfo, bool> fileFilter, Action<Exception> onError);

    bool FileExists(string filePath);

    bool DirectoryExists(string directoryPath);

    bool TryMove(string sourcePath, string destinationPath);

    void Move(string sourcePath, string destinationPath);

    string Rename(string filePath, string newFileNameWithExtension);

    Result<string> TryCopyToDirectory(string sourceFile, string destinationDirectory);

    string CopyToDirectory(string sourceFile, string destinationDirectory);

    void CopyForce(string sourcePath, string destinationPath);

    string? GetShortcutTarget(string file);

    string[] GetFiles(string directoryPath);

    string[] GetFiles(string directoryPath, string searchPattern);

    Result<FileDetails> TryGetFileDetails(string filePath);

    FileDetails GetFileDetails(string filePath);

    /// <summary>
    /// includeSubDirectories defaults to true when omitted.
    /// </summary>
    long GetDirectorySizeInBytes(string filePath, bool includeSubDirectories = true);

    long GetFileSizeInBytes(string filePath);

    void EnsureDirectoryExists(string directoryPath);

    void DeleteDirectory(string directoryPath);

    void CreateZipFromDirectory(string sourceDirectoryName, string destinationArchiveFileName);

    void Save(string path, string content);

    void Save(string path, byte[] content);

    /// <summary>
    /// Only this SaveAsync overload takes a cancellation token; the Stream overload of Save returns
    /// a Task although it is named Save.
    /// </summary>
    Task SaveAsync(string path, string content, CancellationToken token = default);

    Task SaveAsync(string path, byte[] content);

    Task Save(string path, Stream stream);

    void Save(string path, string content, FileAttributes attributes);

    Task<string?> ReadAsync(string path);

    string GetUniqueFilePath(string originalPath);

    string GetDriveLetter(string path);
}
