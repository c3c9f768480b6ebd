/*
 * Resets the client to a fresh-install state, resets networking, and gathers, archives and uploads
 * diagnostics. SendDiagnostics first fills in defaults for empty path arguments and builds an
 * archive name from the current time. It then runs seven system-information collectors at once,
 * gathers log files and event logs, and archives them together. Finally it uploads the archive and
 * always deletes it afterwards. The helper managers are built once per instance, and the network
 * and internet managers share one static process-output factory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using NLog;
using BrivaRia.Exceptions;
using BrivaRia.Managers.Diagnostics;
using BrivaRia.Managers.Diagnostics.Logs;
using BrivaRia.Managers.Diagnostics.Port;
using BrivaRia.Managers.Diagnostics.Processing;
using BrivaRia.Managers.Network;
using BrivaRia.Managers.Reset;
using BrivaRia.Managers.Upload;


namespace BrivaRia
{

    public class DiagnosticsManager
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Each helper below is created once by the constructor and reused by every call on this
        /// instance; none is replaced later.
        /// </summary>
        private readonly AppManager _appManager;
        private readonly FileManager _fileManager;
        private readonly ServiceManager _serviceManager;
        private readonly NetworkManager _networkManager;
        private readonly PortScanner _portScanner;

        private readonly GpuManager _gpuManager;
        private readonly OsManager _osManager;
        private readonly VpnManager _vpnManager;
        private readonly InternetManager _internetManager;
        private readonly CalvelixInfoManager _calvelixInfoManager;
        private readonly InstalledAppsManager _installedAppsManager;

        /// <summary>
        /// Static, so every DiagnosticsManager instance hands this same factory to its network and
        /// internet managers.
        /// </summary>
        private static readonly ProcessOutputLogsProviderFactory ProcessOutputLogsProviderFactory = new ProcessOutputLogsProviderFactory();

        public DiagnosticsManager()
        {
            _appManager = new AppManager();
            _fileManager = new FileManager();
            _serviceManager = new ServiceManager();
            _networkManager = new NetworkManager(ProcessOutputLogsProviderFactory);
            _portScanner = new PortScanner();

            _gpuManager = new GpuManager();
            _osManager = new OsManager();
            _vpnManager = new VpnManager();
            _internetManager = new InternetManager(ProcessOutputLogsProviderFactory);
            _calvelixInfoManager = new CalvelixInfoManager();
            _installedAppsManager = new InstalledAppsManager();
        }

        /// <summary>
        /// Method resets Calvelix application to the state on fresh installation.
        /// Steps: shutdown case-related app, stop services, delete files and directories, start services and start app.
        /// </summary>
        /// <param name="appExePath">path to application executable file (*exe)</param>
        /// <param name="serviceExeNames">list of services executable names (*exe)</param>
        /// <param name="vpnServiceNames">list of VPN protocols services</param>
        public void ResetToOriginalSettings(
            string appExePath,
            List<string> serviceExeNames,
            List<string> vpnServiceNames)
        {
            // The app is matched by file name without extension, so a path like
            // "C:\Apps\Client.exe" shuts down "Client".
            _appManager.AppShutdown(Path.GetFileNameWithoutExtension(appExePath));

            // VPN services are stopped before the listed services, but only serviceExeNames are
            // started again below; VPN services stay stopped after this method.
            foreach (var service in vpnServiceNames)
            {
                _serviceManager.ServiceShutdown(service);
            }

            foreach (var service in serviceExeNames)
            {
                _serviceManager.ServiceShutdown(service);
            }

            // Deletion runs only after the app and every listed service have been stopped, so
            // those processes no longer hold files in this folder.
            _fileManager.DeleteFiles(Constants.CalvelixFolder);

            // Services start in list order, and all of them start before the app is launched.
            foreach (var service in serviceExeNames)
            {
                _serviceManager.StartService(service);
            }

            _appManager.AppStart(appExePath);
        }

        /// <summary>
        /// Method resets internet related settings to the original state.
        /// </summary>
        public void ResetNetwork()
        {
            _networkManager.ResetNetwork();
        }

        /// <summary>
        /// Method collects Calvelix related data, archives it and uploads it.
        /// Steps: gathering information, logs, archive and upload, cleanup.
        /// </summary>
        /// <returns>returns the upload response</returns>
        public async Task<string> SendDiagnostics(
            string email,
            string tag,
            string userId = "",
            string description = "",
            string userAgent = "CalvelixWindows/0.0.1",
            string appDataPath = "",
            string tempFolder = "",
            string savapiFolder = "",
            string resourcesFolder = "",
            string elamFolder = "")
        {
            // Null or empty arguments are replaced by fixed default locations; non-empty values
            // are used as given without checks.
            appDataPath = CheckIfNullAppDataPath(appDataPath);
            tempFolder = CheckIfNullTempFolderPath(tempFolder);
            savapiFolder = CheckIfNullSavapiFolderPath(savapiFolder);
            resourcesFolder = CheckIfNullResourcesFolderPath(resourcesFolder);
            elamFolder = CheckIfNullElamFolderPath(elamFolder);

            // Computed once, so the logged name and the name given to the archiver match.
            var archiveDirectoryName = GetNoCompressionFileName();
            Logger.Info("File name: {0}", archiveDirectoryName);

            // The collected texts arrive in the order their collectors finished, not in a fixed
            // order.
            var proxyList = new ReadOnlyCollection<string>(await GetProxyList(userId));

            var logsManager = new LogsManager(new DirectoryLogsProvider(), tempFolder, savapiFolder, resourcesFolder, appDataPath, elamFolder);
            var logFiles = logsManager.GetLogFiles();

            var eventLogsManager = new EventLogsManager();
            var eventLogs = eventLogsManager.GetEventLogs();

            const string mediaFolderName = "media";
            // The returned archive name is what the finally block deletes; if archiving or any
            // earlier step throws, the try below is never entered and nothing is deleted here.
            var logsArchiveName = await new DiagnosticsArchiver().CreateArchive(archiveDirectoryName, proxyList, eventLogs, logFiles);

            var uploadManager = new UploadManager(userAgent);

            try
            {
                // Only HttpRequestException is wrapped below; any other exception from the upload
                // propagates unchanged.
                return await uploadManager.SendAttachment(logsArchiveName, mediaFolderName, email, description, tag, userId);
            }

            catch (HttpRequestException requestException)
            {
                Logger.Error(requestException, "HTTP POST request has failed");

                // The original exception is kept as the inner exception so callers can still
                // inspect the HTTP failure.
                throw new DiagnosticsException("Error while sending diagnostics", requestException);
            }

            finally
            {
                Logger.Info("Diagnostics file cleanup.");
                // Runs after success or failure of the upload, so the archive never stays on disk
                // once sending was attempted.
                File.Delete(logsArchiveName);
            }
        }

        /// <summary>
        /// Each local function adds exactly one string, so a successful run returns seven entries.
        /// If any collector throws, Task.WhenAll rethrows and SendDiagnostics stops before
        /// archiving.
        /// </summary>
        private async Task<List<string>> GetProxyList(string userId)
        {
            // A synchronized collection is needed because the collectors below call Add from
            // different thread-pool threads at the same time.
            var infoAndLogsCollection = new SynchronizedCollection<string>();

            void CollectGpuInfo()
            {
                infoAndLogsCollection.Add(_gpuManager.CollectGpuInfo());
            }

            // Task.Run with an async delegate returns the inner task, so WhenAll waits until the
            // VPN text has actually been added.
            async Task CollectVpnInfo()
            {
                var text = await _vpnManager.GetVpnInfo();
                infoAndLogsCollection.Add(text);

            }

            void GetOsInfo()
            {
                infoAndLogsCollection.Add(_osManager.GetOsInfo());
            }

            void GetCalvelixInfo()
            {
                infoAndLogsCollection.Add(_calvelixInfoManager.GetCalvelixInfo(userId));
            }

            void GetInternetInfo()
            {
                infoAndLogsCollection.Add(_internetManager.GetInternetInfo());
            }

            void GetInstalledApps()
            {
                infoAndLogsCollection.Add(_installedAppsManager.GetInstalledApps());
            }

            void CheckPorts()
            {
                infoAndLogsCollection.Add(_portScanner.Status());
            }

            // All collectors start together, so total time is roughly that of the slowest one
            // rather than their sum.
            await Task.WhenAll(
                Task.Run(CollectVpnInfo),
                Task.Run(CollectGpuInfo),
                Task.Run(GetOsInfo),
                Task.Run(GetCalvelixInfo),
                Task.Run(GetInternetInfo),
                Task.Run(GetInstalledApps),
                Task.Run(CheckPorts)
            );

            // Takes a snapshot after every task has completed, so no Add can race with this copy.
            return infoAndLogsCollection.ToList();
        }

        /// <summary>
        /// Unlike the folder defaults below, the default here points at a Settings.json file inside
        /// Constants.CalvelixFolder under the 32-bit Program Files folder.
        /// </summary>
        private static string CheckIfNullAppDataPath(string appDataPath)
        {
            if (!string.IsNullOrEmpty(appDataPath))
            {
                return appDataPath;
            }

            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                Constants.CalvelixFolder, 
                "Settings.json");
        }

        private static string CheckIfNullTempFolderPath(string tempFolder)
        {
            if (!string.IsNullOrEmpty(tempFolder))
            {
                return tempFolder;
            }

            // Path.GetTempPath returns the current user's temp folder with a trailing separator.
            return Path.GetTempPath();
        }

        private static string CheckIfNullSavapiFolderPath(string savapiFolder)
        {
            if (!string.IsNullOrEmpty(savapiFolder))
            {
                return savapiFolder;
            }

            // The default is inside the current user's roaming application data folder.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Constants.CalvelixFolder
            );
        }

        private static string CheckIfNullResourcesFolderPath(string resourcesFolder)
        {
            if (!string.IsNullOrEmpty(resourcesFolder))
            {
                return resourcesFolder;
            }

            // The default is Constants.CalvelixClientLogsFolder inside the program folder.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                Constants.CalvelixFolder,
                Constants.CalvelixClientLogsFolder
            );
        }

        private static string CheckIfNullElamFolderPath(string elamFolder)
        {
            if (!string.IsNullOrEmpty(elamFolder))
            {
                return elamFolder;
            }

            // This default is built independently of resourcesFolder, so passing a custom
            // resources folder does not move the default ELAM folder.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                Constants.CalvelixFolder,
                Constants.CalvelixClientLogsFolder,
                Constants.TelemetryElam
            );
        }

        /// <summary>
        /// The name comes from the current local time in the current culture's format, with dots
        /// and characters not allowed in file names replaced by underscores. It is placed beside
        /// the entry executable.
        /// </summary>
        private static string GetNoCompressionFileName()
        {
            // For example, a time text like "a.b c:d" becomes "a_b c:d" after the dot replacement;
            // ':' is invalid in Windows file names, so splitting and joining gives "a_b c_d".
            string batteryName = string.Join("_", $"{DateTime.Now}".Replace(".", "_").Split(Path.GetInvalidFileNameChars()));
            string exePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)
                             ?? Environment.SpecialFolder.ProgramFilesX86.ToString();

            // No extension is added; the result is a full path that the archiver receives as its
            // directory name.
            return Path.Combine(exePath, batteryName);
        }

    }
}
