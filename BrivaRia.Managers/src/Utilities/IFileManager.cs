/*
 * Abstracts checking existence of, deleting and listing files by path.
 */
namespace BrivaRia.Utilities;

public interface IFileManager
{
    bool Exists(string path);

    void DeleteFile(string path);

    IEnumerable<IFileInfo> GetAllFiles(string path);
}
