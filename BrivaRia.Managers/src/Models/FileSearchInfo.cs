/*
 * Read-only description of where to look for log files, set once in the constructor and passed to
 * LogsManager when the archive is built.
 */
namespace BrivaRia.Models;

public class FileSearchInfo
{
    public FileSearchInfo(string folderPath, string searchPattern, int fileCount)
    {
        FolderPath = folderPath;
        SearchPattern = searchPattern;
        FileCount = fileCount;
    }

    public string FolderPath { get; }

    public string SearchPattern { get; }

    public int FileCount { get; }
}
