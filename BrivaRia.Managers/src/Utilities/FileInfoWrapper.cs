/*
 * Adapts FileInfo to IFileInfo, exposing only the directory and full path that FileRemoveManager
 * filters on.
 */
using System.IO;

namespace BrivaRia.Utilities;

public class FileInfoWrapper : IFileInfo
{
    private readonly FileInfo _fileInfo;

    public FileInfoWrapper(FileInfo fileInfo)
    {
        _fileInfo = fileInfo;
    }

    public string DirectoryName => _fileInfo.DirectoryName;

    public string FullName => _fileInfo.FullName;
}
