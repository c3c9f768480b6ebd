/*
 * Finds the newest log files in a folder that match a search pattern and returns the full paths of
 * up to the requested count of them.
 */
using NLog;
using BrivaRia.Models;

namespace BrivaRia.Managers.Diagnostics.Logs;

public class DirectoryLogsProvider
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public IEnumerable<string> GetLogs(FileSearchInfo searchInfo)
    {
        // Sorting newest-first by last write time before Take keeps the most recent FileCount
        // files; a count of zero or less yields none.
        return GetLogFileInfos(searchInfo.FolderPath, searchInfo.SearchPattern)
                .OrderByDescending(f => f.LastWriteTime)
                .Take(searchInfo.FileCount)
                .Select(s => s.FullName);
    }

    public IEnumerable<string> GetLogs(string logsFolder, int logFilesCount, string pattern)
    {
        return GetLogs(new FileSearchInfo(logsFolder, pattern, logFilesCount));
    }

    private static IEnumerable<FileInfo> GetLogFileInfos(string logsFolder, string pattern)
    {
        var fileInfos = new List<FileInfo>();
        // A missing folder gives an empty result instead of an exception.
        if (!Directory.Exists(logsFolder))
        {
            return fileInfos;
        }
        var files = Directory.EnumerateFiles(logsFolder, pattern);
        foreach (var file in files)
        {
            // A file whose info can't be read is logged and left out, so one bad entry doesn't
            // drop the rest.
            try
            {
                fileInfos.Add(new FileInfo(file));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to collect log file info.");
            }
        }
        return fileInfos;
    }
}
