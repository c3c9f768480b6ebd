/*
 * Abstracts a file's full path and containing directory name.
 */
namespace BrivaRia.Utilities;

public interface IFileInfo
{
    string DirectoryName { get; }
    string FullName { get; }
}
