/*
 * Builds the list of applications handed to a split tunnel driver. In normal mode the caller's
 * paths go straight to the driver. In reverse mode every .exe found by scanning fixed drives is
 * taken, minus the caller's paths. The scan runs once and is cached: one task per drive root, then
 * one task per subfolder, recursing through folders and skipping those whose path matches the name
 * filter. Found paths are collected into a shared list under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Service.Logging;

namespace Calvelix.Service.SplitTunneling
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
   ConcurrencyMode = ConcurrencyMode.Single)]
    public class AppSplitTunnel : IAppSplitTunnelingService
    {
        private static readonly ILogger Logger = Log.For("AppSplitTunnel");

        private readonly IAppSplitTunnelDriver _splitTunnel;
        /// <summary>
        /// Set while a drive scan runs, and a reverse-mode call polls it before reading the cached
        /// list.
        /// </summary>
        private bool _queryingApps;
        private readonly List<string> _splitTunnelFiles = new List<string>();
        private readonly string[] _searchPatterns = {"*setup*.exe", "*start*.exe"};

        public AppSplitTunnel(IAppSplitTunnelDriver splitTunnel)
        {
            _splitTunnel = splitTunnel;
        }

        public async Task<int> EnableAppSplitTunnel(string[] apps, bool isReverse)
        {
            if (isReverse)
            {
                while (_queryingApps)
                {
                    await Task.Delay(100);
                }

                RefreshSplitTunnelFileList();
                // Except compares strings exactly and drops duplicates, so scanned {C:\a.exe,
                // C:\b.exe, C:\a.exe} minus {C:\b.exe} gives {C:\a.exe}.
                apps = _splitTunnelFiles.Except(apps).ToArray();
            }

            // An empty list, whether from the caller or left after the reverse subtraction, turns
            // split tunneling off instead of enabling it for nothing.
            if (apps.Length == 0)
            {
                return await DisableAppSplitTunnel();
            }

            return await _splitTunnel.EnableAppSplitTunneling(apps);
        }

        public async Task<int> DisableAppSplitTunnel()
        {
            return await _splitTunnel.DisableAppSplitTunneling();
        }

        public async Task<int> StopDriver()
        {
            return await _splitTunnel.StopDriver();
        }

        internal bool IsCalvelixDirectory(string directory)
        {
            // Case-sensitive substring match anywhere in the path, so "CALVELIX" in capitals does
            // not match.
            return directory.Contains("Calvelix") ||
                   directory.Contains("calvelix") ||
                   directory.Contains("taphelper") ||
                   directory.Contains("OpenVPN") ||
                   directory.Contains("UnreadableName1") ||
                   directory.Contains("UnreadableName2") ||
                   directory.Contains("UnreadableName3");
        }

        private void RefreshSplitTunnelFileList()
        {
            // The list is filled only once, but an empty result from an earlier scan makes the
            // next call scan again.
            if (_splitTunnelFiles.Count != 0) return;
            RefreshDriveNames();
        }

        private void RefreshDriveNames()
        {
            _queryingApps = true;
            var tasks = new List<Task>();
            foreach (var driveName in GetDriveNames())
            {
                // Each drive root gets its own task, and WaitAll below blocks the caller until
                // every drive is done.
                Task task = new Task(() => QueryStandardFolders(driveName));
                tasks.Add(task);
                task.Start();
            }

            Task.WaitAll(tasks.ToArray());
            _queryingApps = false;
        }

        private void QueryStandardFolders(string folderName)
        {
            try
            {
                var tasks = new List<Task>();
                // Only direct subfolders are listed here, and depth comes from QueryDirectory
                // calling back into this method. Folders matching the name filter are skipped
                // along with everything under them.
                foreach (var directory in Directory.GetDirectories(folderName).Where(IsNotCalvelixDirectory))
                {
                    Task task = new Task(() => QueryDirectory(directory));
                    tasks.Add(task);
                    task.Start();
                }

                Task.WaitAll(tasks.ToArray());
            }
            catch (Exception ex)
            {
                // A folder that cannot be read, for example for lack of access, is logged at Info
                // level and its branch is left out of the list.
                Logger.Info(ex.Message, ex);
            }
        }

        private void QueryDirectory(string folderName)
        {
            try
            {
                var filesArray = Directory.GetFiles(folderName, "*.exe");
                // Many tasks add to the shared list at once, so additions are serialized under
                // this lock.
                lock (_splitTunnelFiles)
                {
                    _splitTunnelFiles.AddRange(filesArray);
                }

                if (IsCalvelixDirectory(folderName))
                {
                    return;
                }

                // Only folders that have subfolders start another level of parallel scanning.
                if (Directory.EnumerateDirectories(folderName).Any())
                {
                    QueryStandardFolders(folderName);
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex.Message, ex);
            }
        }

        private IEnumerable<string> GetDriveNames()
        {
            var driveNames = new List<string>();

            try
            {
                foreach (var drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed))
                {
                    // Each fixed drive yields one entry, its root folder, so two fixed drives
                    // give two entries.
                    driveNames.Add(drive.Name);
                }

                return driveNames;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                Logger.Error("Error getting drive names", ex);

                // If drives cannot be listed, only the C: root is used.
                return new List<string> {"c:\\"};
            }
        }

        private bool IsNotCalvelixDirectory(string df)
        {
            return !IsCalvelixDirectory(df);
        }
    }
}
