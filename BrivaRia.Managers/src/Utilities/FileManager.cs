/*
 * Implements IFileManager with direct calls to the real file system.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrivaRia.Utilities;

public class FileManager : IFileManager
{
    public bool Exists(string path) => Directory.Exists(path);

    public void DeleteFile(string path) => File.Delete(path);

    public IEnumerable<IFileInfo> GetAllFiles(string path)
    {
        // Lists every file in all subdirectories at once and throws if the folder is missing. A
        // file whose FileInfo cannot be built is turned into null and then filtered out.
        return Directory
            .GetFiles(path, "*", SearchOption.AllDirectories)
            .Select(f =>
            {
                try
                {
                    return new FileInfoWrapper(new FileInfo(f));
                }
                catch
                {
                    return null;
                }
            })
            .Where(f => f != null);
    }
}
