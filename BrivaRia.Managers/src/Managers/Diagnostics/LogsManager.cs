/*
 * Collects the paths of diagnostic log files, passing the search inside each folder to
 * DirectoryLogsProvider. One constructor supplies a list of FileSearchInfo and the other supplies
 * fixed folder paths. GetLogFiles first adds the firewall log if it exists. It then uses the
 * search list if one was given, and otherwise runs a hard-coded series of folder, number and
 * pattern searches. Results are concatenated in call order, and duplicates are not removed.
 */
using System.Collections.Generic;
using System.IO;
using NLog;
using BrivaRia.Managers.Diagnostics.Logs;
using BrivaRia.Models;

namespace BrivaRia.Managers.Diagnostics
{
    public class LogsManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These path fields are set only by the folder-path constructor. With the search-list
        /// constructor they stay null, but they are never read then, because GetLogFiles returns
        /// before using them.
        /// </summary>
        private readonly string _appDataPath;
        private readonly string _tempPath;
        private readonly string _savapiFolder;
        private readonly string _resourcesFolder;
        private readonly string _elamFolder;
        
        private readonly string _firefoxPath;

        private readonly DirectoryLogsProvider _directoryLogsProvider;

        /// <summary>
        /// Set only by the search-list constructor, and whether it is null decides which branch
        /// GetLogFiles takes.
        /// </summary>
        private readonly IReadOnlyCollection<FileSearchInfo> _fileSearchInfos;

        /// <summary>
        /// The caller names the folders to search; the fixed folders below are then not searched.
        /// </summary>
        public LogsManager(DirectoryLogsProvider directoryLogsProvider, IReadOnlyCollection<FileSearchInfo> fileSearchInfos)
        {
            _directoryLogsProvider = directoryLogsProvider;
            _fileSearchInfos = fileSearchInfos;
        }


        public LogsManager(DirectoryLogsProvider directoryLogsProvider, string appDataPath, string tempPath,
            string savapiFolder, string resourcesFolder, string elamFolder)
        {
            _appDataPath = appDataPath;
            Logger.Info(@"AppData path: {0}", _appDataPath);
            _tempPath = tempPath;
            Logger.Info(@"Temp folder path: {0}", _tempPath);
            // Built once at construction from the machine-wide CommonApplicationData folder, and
            // not checked for existence here.
            _firefoxPath = Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                @"Mozilla/Firefox");
            Logger.Info(@"Firefox folder path: {0}", _firefoxPath);
            _savapiFolder = savapiFolder;
            Logger.Info(@"SAVAPI folder path: {0}", _savapiFolder);
            _resourcesFolder = resourcesFolder;
            Logger.Info(@"Resources folder path: {0}", _resourcesFolder);
            _elamFolder = elamFolder;
            Logger.Info(@"ELAM folder path: {0}", _elamFolder);
            _directoryLogsProvider = directoryLogsProvider;
        }

        public IReadOnlyList<string> GetLogFiles()
        {
            Logger.Info("Summing up log files");
            var directories = new List<string>();
            // This file is checked on both branches, and when it exists it is always first in the
            // result.
            var windowsFwLogPath = Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows),
                @"System32\LogFiles\Firewall", "pfirewall.log");
            
            Logger.Info(@".NET log: {0}", windowsFwLogPath);
            if (File.Exists(windowsFwLogPath))
            {
                directories.Add(windowsFwLogPath);
            }

            // A non-null but empty collection still takes this branch, so the result holds at most
            // the firewall log.
            if (_fileSearchInfos != null)
            {
                foreach (var searchInfo in _fileSearchInfos)
                {
                    // Each search's results are appended in the order of the collection.
                    directories.AddRange(_directoryLogsProvider.GetLogs(searchInfo));
                }

                return directories;
            }
        
            // The order of these calls fixes the order of paths in the result. The numeric
            // argument is passed unchanged to the provider together with the folder and pattern.
            directories.AddRange(_directoryLogsProvider.GetLogs(_savapiFolder, 1, "SAVAPI*.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_appDataPath, 5, "Calvelix.UI.Win*.json"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_appDataPath, 5, "Calvelix.UI.Win*.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_appDataPath, 1, "nlog.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_firefoxPath, 5, "crash_report*.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_firefoxPath, 5, "crash_report*.error"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_firefoxPath, 1, "crash_report*.json"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_firefoxPath, 4, "installer.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_firefoxPath, 4, "uninstaller.log"));
            // This pattern also matches the names that the "Calvelix.Elam.exe*.log" pattern below
            // picks up in the same folder.
            directories.AddRange(_directoryLogsProvider.GetLogs(_tempPath, 6, "Calvelix.Elam*.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_tempPath, 1, "Calvelix.Elam.exe*.log"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_resourcesFolder, 1, "*.estimatedfileinfo"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_elamFolder, 1, "elamsetup.etl"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_firefoxPath, 4, "installer*.txt"));
            directories.AddRange(_directoryLogsProvider.GetLogs(_tempPath, 1, "Calvelix.Service*.log"));

            return directories;
        }
    }
}
