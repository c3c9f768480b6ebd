/*
 * Finds the files in a folder that match a search pattern and returns the full paths of the most
 * recently written ones, up to a requested count; a missing folder yields an empty result.
 */
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace BrivaRia.Managers.Diagnostics.Logs
{
    public class DirectoryLogsProvider
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public IEnumerable<string> GetLogs(string logsFolder, int logFilesCount, string pattern)
        {
            // Files are ordered newest first by last write time, so asking for 3 of 10 files
            // returns the three latest, and a count of zero or less returns none.
            var logFiles = GetFilesInfo(logsFolder, pattern).OrderByDescending(f => f.LastWriteTime).Take(logFilesCount);
            return logFiles.Select(f => f.FullName);
        }

        private static IEnumerable<FileInfo> GetFilesInfo(string logsFolder, string pattern)
        {
            var logFilesList = new List<FileInfo>();
            if (!Directory.Exists(logsFolder))
            {
                return logFilesList;
            }

            foreach (string file in Directory.EnumerateFiles(logsFolder, pattern))
            {
                try
                {
                    logFilesList.Add(new FileInfo(file));
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Failed reading log file");
                }
            }

            return logFilesList;
        }
    }
}
