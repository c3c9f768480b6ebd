/*
 * Coordinates the app's support tools: resetting it to a clean state, resetting the network, and
 * gathering diagnostics into a zip that is either copied to a chosen path or uploaded.
 * ResetToOriginalSettings stops the app and its services, deletes its data files, then starts the
 * services and the app again. Both diagnostics paths share CreateArchiveWithAllDiagnosticData.
 * That method runs the info collectors in parallel, adds log and event-log output, and writes the
 * archive beside the entry assembly. Each caller then deletes that archive in a finally block,
 * whether its copy or upload succeeded or failed.
 */
using NLog;
using BrivaRia.Exceptions;
using BrivaRia.Managers.Diagnostics;
using BrivaRia.Managers.Diagnostics.Logs;
using BrivaRia.Managers.Diagnostics.Port;
using BrivaRia.Managers.Diagnostics.Processing;
using BrivaRia.Managers.Network;
using BrivaRia.Managers.Reset;
using BrivaRia.Managers.Upload;
using BrivaRia.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace BrivaRia;

public class DiagnosticsManager : IDiagnosticsManager
{
    /// <summary>
    /// Fallback domain that SendDiagnostics uses when the caller passes a null or empty domain
    /// name.
    /// </summary>
    private const string CalvelixDomainName = "calvelix.example";

    private readonly AppManager _appManager = new();
    private readonly FileRemoveManager _fileRemoveManager = new();
    private readonly ServiceManager _serviceManager = new();
    /// <summary>
    /// This initializer can use the static factory declared below because static fields are
    /// initialized when the type is first used, before any instance field initializer runs.
    /// </summary>
    private readonly NetworkManager _networkManager = new(ProcessOutputLogsProviderFactory);
    private readonly PortScanner _portScanner = new();
    private readonly GpuManager _gpuManager = new();
    private readonly OsManager _osManager = new();
    private readonly VpnManager _vpnManager = new();
    private readonly InternetManager _internetManager = new(ProcessOutputLogsProviderFactory);
    private readonly CalvelixInfoManager _calvelixInfoManager = new();
    private readonly InstalledAppsManager _installedAppsManager = new();
    private readonly DotNetManager _dotNetManager = new(ProcessOutputLogsProviderFactory);
    private readonly SplitTunnelDriverManager _sharkDivertDriverManager = new();

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// One factory instance, shared by the network, internet and .NET managers of every
    /// DiagnosticsManager.
    /// </summary>
    private static readonly ProcessOutputLogsProviderFactory ProcessOutputLogsProviderFactory = new();

    public void ResetToOriginalSettings(string appExePath, List<string> serviceExeNames,
        List<string> vpnServiceNames)
    {
        // Order matters here. The helper service and the app are stopped before the services, so
        // the files DeleteFiles removes are no longer in use, and the services restart before the
        // app starts. If AppShutdown throws a DiagnosticsException, none of the later steps run.
        TryStopBypasser();
        // GetProcessesByName matches process names without the extension, so the path is cut to
        // its bare file name; a path ending in App.exe becomes App.
        _appManager.AppShutdown(Path.GetFileNameWithoutExtension(appExePath));

        // VPN services are stopped here but, unlike the entries of serviceExeNames, they are not
        // started again below.
        foreach (var vpnServiceName in vpnServiceNames)
        {
            _serviceManager.ServiceShutdown(vpnServiceName);
        }

        foreach (var serviceName in serviceExeNames)
        {
            _serviceManager.ServiceShutdown(serviceName);
        }

        // Failures while deleting are logged inside DeleteFiles and do not stop the restart steps
        // that follow.
        _fileRemoveManager.DeleteFiles("Calvelix");

        foreach (var serviceName in serviceExeNames)
        {
            _serviceManager.StartService(serviceName);
        }

        _appManager.AppStart(appExePath);
    }

    private void TryStopBypasser()
    {
        try
        {
            // Any exception from stopping this service is only logged, so the reset continues.
            new ProcessStarter().Cmd("sc", "stop CalvelixBypasser");
        }
        catch (Exception e)
        {
            _logger.Warn(e, "Could not stop bypasser");
        }
    }

    public void ResetNetwork()
    {
        _networkManager.ResetNetwork();
    }

    /// <summary>
    /// This method saves logs on chosen by user location. It collects diagnostics info and zips it together with
    /// logs and saves it locally.
    /// </summary>
    /// <param name="pathToSave">Absolute path to save diagnostics archive</param>
    /// <param name="userId">Id for user</param>
    /// <exception cref="DiagnosticsException">If something went wrong</exception>
    public async Task CollectDiagnosticsAndSaveLocally(string pathToSave, List<FileSearchInfo> fileSearchInfos,
        string userId = "")
    {
        // customFiles is null here, so the local archive holds only the collected info, the log
        // files and the event logs.
        var archive = await CreateArchiveWithAllDiagnosticData(userId, fileSearchInfos, customFiles: null);

        try
        {
            File.Copy(archive, pathToSave, overwrite: true);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Something went wrong");
            // Only copy errors are wrapped in DiagnosticsException; errors from building the
            // archive above propagate as they are.
            throw new DiagnosticsException("Archive copy failed", e);
        }
        finally
        {
            _logger.Info("Cleaning up");
            // Runs after both success and failure, so the temporary archive is removed in either
            // case.
            File.Delete(archive);
        }
    }

    /// <summary>
    /// Main Diagnostics sending method. Collects all diagnostics data and sends it to support team
    /// </summary>
    /// <param name="email">User email</param>
    /// <param name="tag">Issue tag</param>
    /// <param name="fileSearchInfos">Collection of file search infos</param>
    /// <param name="customFiles">Custom files to be uploaded to server</param>
    /// <param name="userId">Unique user identifier. Can be empty</param>
    /// <param name="description">Concerning user issue description. can be empty</param>
    /// <param name="domainName">Domain name</param>
    /// <returns>Proposal Id on success</returns>
    /// <exception cref="DiagnosticsException">If something goes wrong</exception>
    public async Task<string> SendDiagnostics(string email, string tag,
        List<FileSearchInfo> fileSearchInfos,
        List<FileData> customFiles,
        string domainName,
        string userId = "",
        string description = "",
        string userAgent = "CalvelixWindows/0.0.1")
    {
        var archive = await CreateArchiveWithAllDiagnosticData(userId, fileSearchInfos, customFiles);

        var uploadManager = new UploadManager(userAgent);

        // A null or empty domainName falls back to the default domain constant.
        var domain = string.IsNullOrEmpty(domainName) ? CalvelixDomainName : domainName;

        try
        {
            // Only HttpRequestException is wrapped here, and that includes non-success status
            // codes raised by EnsureSuccessStatusCode; other exceptions propagate unchanged.
            return await uploadManager
                .SendAttachment(archive, "WindowsDiagnostics.zip", email, description, tag, domain, userId);
        }
        catch (HttpRequestException e)
        {
            _logger.Error(e, "Something went wrong");
            throw new DiagnosticsException("Upload failed", e);
        }
        finally
        {
            _logger.Info("Cleaning up");
            File.Delete(archive);
        }
    }

    /// <summary>
    /// Collects diagnostic infos and responses
    /// </summary>
    /// <returns>Path to an archive with collected info</returns>
    private async Task<string> CreateArchiveWithAllDiagnosticData(string userId,
        List<FileSearchInfo> logFileSearchInfos,
        List<FileData> customFiles)
    {
        var diagnosticsPath = GetDiagnosticsArchivePath();
        _logger.Info("Diagnostics archive path: {0}", diagnosticsPath);

        // The collector results are wrapped read-only before the archiver joins them into a single
        // text entry.
        var diagnosticsInfo = new ReadOnlyCollection<string>(await CollectDiagnostics(userId));

        var logsManager = new LogsManager(new DirectoryLogsProvider(), logFileSearchInfos);

        var logs = logsManager.GetLogFiles();

        var eventLogs = new EventLogsManager().GetEventLogs();

        // Returns the same path it was given, once the archive file has been written and closed.
        return await new DiagnosticsArchiver().CreateArchive(diagnosticsPath, diagnosticsInfo, eventLogs, logs, customFiles);
    }

    private async Task<List<string>> CollectDiagnostics(string userId)
    {
        // BlockingCollection lets the parallel collectors below Add from different threads. Its
        // default backing queue keeps items in the order they were added, so the report lists
        // sections in completion order, not in the order of infoTasks.
        var result = new BlockingCollection<string>();

        // This is the only asynchronous collector. Each of the synchronous ones holds a
        // thread-pool thread until it finishes.
        async Task GetVpnInfo()
        {
            var vpnInfo = await _vpnManager.GetVpnInfo();
            result.Add(vpnInfo);
        }
        
        void GetGpuInfo()
        {
            result.Add(_gpuManager.CollectGpuInfo());
        }

        void GetOsInfo()
        {
            result.Add(_osManager.GetOsInfo());
        }

        void GetCalvelixInfo()
        {
            result.Add(_calvelixInfoManager.GetCalvelixInfo(userId));
        }

        void GetInternetInfo()
        {
            result.Add(_internetManager.GetInternetInfo());
        }

        void GetInstalledAppsInfo()
        {
            result.Add(_installedAppsManager.GetInstalledApps());
        }

        void GetPortScannerInfo()
        {
            result.Add(_portScanner.Status());
        }

        void GetDotNetInfo()
        {
            result.Add(_dotNetManager.GetDotNetInfo());
        }

        void GetDriverInfo()
        {
            result.Add(_sharkDivertDriverManager.GetDriverInfo());
        }

        var infoTasks = new List<Task>
        {
            Task.Run(GetVpnInfo),
            Task.Run(GetGpuInfo),
            Task.Run(GetOsInfo),
            Task.Run(GetCalvelixInfo),
            Task.Run(GetInternetInfo),
            Task.Run(GetInstalledAppsInfo),
            Task.Run(GetPortScannerInfo),
            Task.Run(GetDotNetInfo),
            Task.Run(GetDriverInfo)
        };

        // If any collector throws, awaiting WhenAll rethrows and no partial results are returned,
        // so one failing manager stops the whole diagnostics run.
        await Task.WhenAll(infoTasks);

        return result.ToList();
    }

    private static string GetDiagnosticsArchivePath()
    {
        // The universal sortable format gives yyyy-MM-dd HH:mm:ssZ. Colons are not allowed in
        // Windows file names, so they become underscores, giving yyyy-MM-dd HH_mm_ssZ-logs.zip.
        var fileName = $"{DateTime.Now:u}-logs.zip".Replace(":", "_");
        // The archive goes in the entry assembly's directory; the fallback applies only when that
        // directory cannot be determined.
        var archiveFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location)
                            ?? Environment.SpecialFolder.ProgramFilesX86.ToString();

        return Path.Combine(archiveFolder, fileName);
    }
}
