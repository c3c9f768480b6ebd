/*
 * When the engine size threshold is reached, builds a diagnostics zip once. It first checks that
 * collection is not disabled by the feature flag and that the zip does not already exist. It then
 * creates a unique temp folder and copies the engine log files into "logs". Next it writes
 * "serviceInfo.txt" with status and version details and "fileInfo.txt" listing every readable file
 * in the engine temp directory. It copies temp files into "temp" up to a size limit, zips the
 * folder to the configured path and deletes the folder. An async lock serializes the handlers, and
 * the zip's existence is the only record that collection happened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Contracts.Common;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.Scanning;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Options;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public partial class AntivirusEngineSizeDiagnosticsCollector : IHandle<AntivirusEngineSizeThresholdReached>
{
    private readonly IFeatureAvailabilityService _featureAvailabilityService;
    /// <summary>
    /// The handler holds this lock for its whole run, from the checks through the zip and cleanup.
    /// </summary>
    private readonly AsyncLock _sync = new();
    private readonly IFileSystemService _fileSystemService;
    private readonly IProductInformationProvider _productInformationProvider;
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;
    private readonly IManualScanner _manualScanner;
    private readonly EngineDiagnosticsOptions _engineDiagnosticsOptions;

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public AntivirusEngineSizeDiagnosticsCollector(
        IFeatureAvailabilityService featureAvailabilityService,
        IEventAggregator eventAggregator,
        IFileSystemService fileSystemService,
        IManualScanner manualScanner,
        IRealtimeProtectionScanner realtimeProtectionScanner,
        IProductInformationProvider productInformationProvider,
        EngineDiagnosticsOptions engineDiagnosticsOptions)
    {
        _featureAvailabilityService = featureAvailabilityService;
        _fileSystemService = fileSystemService;
        _manualScanner = manualScanner;
        _realtimeProtectionScanner = realtimeProtectionScanner;
        _productInformationProvider = productInformationProvider;
        _engineDiagnosticsOptions = engineDiagnosticsOptions;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineSizeThresholdReached message, CancellationToken cancellationToken)
    {
        // Because the lock covers both the checks and the build, a second threshold event waits
        // here, then finds the zip and skips. Without the lock, two events could both pass the
        // check and build into the same zip path.
        using var _ = await _sync.LockAsync();

        bool isDisabled = await IsDiagnosticsCollectionDisabled();

        if (isDisabled)
        {
            _logger.Info("Skipping engine diagnostics collection because it is disabled");
            return;
        }

        // The zip at DiagnosticsZipPath serves as the marker. While it exists, every later event
        // skips, and removing it allows a fresh collection on the next event.
        if (AreDiagnosticsAlreadyCollected())
        {
            _logger.Info("Skipping engine diagnostics collection because it already collected");
            return;
        }

        // Uniquely named folder under the system temp path, created for this collection and
        // deleted after zipping.
        var diagnosticsDirectory = CreateDirectory();

        CopyEngineLogPathsToDirectory(diagnosticsDirectory);

        await SaveServiceInfoToDirectory(diagnosticsDirectory);

        // GetFileInfo is lazy. ToList walks the tree and reads file details once, and then both
        // the listing and the copy step work from that same snapshot.
        var tempFileInfo = GetFileInfo(_engineDiagnosticsOptions.EngineTempDirectory).ToList();
        SaveFileInfoToDirectory(tempFileInfo, diagnosticsDirectory);

        // Only files from the listed snapshot are candidates, and they land in a "temp" subfolder
        // next to "logs" and the two text files.
        CopySomeFilesToDirectory(tempFileInfo, Path.Combine(diagnosticsDirectory, "temp"));

        CreateZip(_engineDiagnosticsOptions.DiagnosticsZipPath, diagnosticsDirectory);

        DeleteDirectory(diagnosticsDirectory);
    }

    /// <summary>
    /// Details of every file in the directory tree; files that cannot be read are left out, and a
    /// missing directory gives none.
    /// </summary>
    private IEnumerable<FileDetails> GetFileInfo(string directory)
    {
        if (!Directory.Exists(directory))
        {
            return [];
        }

        // Subfolders are included. Nothing is read until the result is enumerated, and a file
        // whose details cannot be obtained is dropped rather than failing the whole listing.
        return Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories)
            .Select(_fileSystemService.TryGetFileDetails)
            .Where(details => details.IsSuccess)
            .Select(details => details.Value);
    }

    private void SaveFileInfoToDirectory(IEnumerable<FileDetails> tempFileInfo, string directory)
    {
        // Each file becomes one line, with its creation date only and its size shown with up to
        // two decimals; for example, 3.456 MB prints as "3.46 MB" and 2 MB as "2 MB". Both formats
        // follow the current culture.
        var content = string.Join(
            Environment.NewLine,
            tempFileInfo.Select(fileInfo =>
                $"NAME: {fileInfo.Name}, CREATION TIME: {fileInfo.CreationTime:yyyy-MM-dd}, SIZE: {fileInfo.SizeInMb:0.##} MB"));

        CreateFile(Path.Combine(directory, "fileInfo.txt"), content);
    }

    private string CreateDirectory()
    {
        // The "N" format gives 32 hex digits without hyphens, so each collection gets its own
        // folder even if an earlier one was left behind.
        string path = Path.Combine(Path.GetTempPath(), "Calvelix_" + Guid.NewGuid().ToString("N"));
        _fileSystemService.EnsureDirectoryExists(path);

        return path;
    }

    private void DeleteDirectory(string directoryPath)
    {
        _fileSystemService.DeleteDirectory(directoryPath);
    }

    private void CreateZip(string destinationArchiveFileName, string sourceDirectoryName)
    {
        _logger.Info("Creating dianostics zip " + destinationArchiveFileName);
        _fileSystemService.CreateZipFromDirectory(sourceDirectoryName, destinationArchiveFileName);
    }

    private bool AreDiagnosticsAlreadyCollected()
    {
        var isCollected = _fileSystemService.FileExists(_engineDiagnosticsOptions.DiagnosticsZipPath);
        _logger.Info($"Are diagnostics collected {_engineDiagnosticsOptions.DiagnosticsZipPath}: {isCollected}");

        return isCollected;
    }

    private void CreateFile(string path, string content)
    {
        _fileSystemService.Save(path, content);
    }

    private async Task<bool> IsDiagnosticsCollectionDisabled()
    {
        // The check goes by this feature name; a true result makes the handler return before
        // touching the file system.
        return await _featureAvailabilityService.IsFeatureDisabled("feature_antivirus_engine_analytics");
    }

    /// <summary>
    /// Temp files are picked greedily in listing order. A file that would push the total past the
    /// limit is skipped, but smaller files after it can still fit, and a failed copy adds nothing.
    /// For example, with a 10 MB limit and files of 6, 5 and 3 MB, 6 is copied, 5 is skipped
    /// because 11 would exceed 10, and 3 is copied for a total of 9. With 4 in place of 3, the
    /// total reaches 10 and the loop stops.
    /// </summary>
    private void CopySomeFilesToDirectory(IEnumerable<FileDetails> tempFileInfo, string directory)
    {
        _logger.Info("Collecting temp folder file info");
        int limitMb = _engineDiagnosticsOptions.TempFilesLimitInMb;

        decimal uploadedSize = 0;
        foreach (var details in tempFileInfo)
        {
            // This test runs before CopyFile, and the && short-circuits, so a file that would
            // exceed the limit is never copied at all.
            var wouldExceedLimit = uploadedSize + details.SizeInMb > limitMb;
            if (!wouldExceedLimit && CopyFile(directory, details.Path))
            {
                uploadedSize += details.SizeInMb;
            }

            // The loop ends as soon as the limit is reached exactly or passed. Otherwise it
            // continues so that later, smaller files can fill the remaining room.
            if (uploadedSize >= limitMb)
            {
                break;
            }
        }
    }

    private void CopyEngineLogPathsToDirectory(string directory)
    {
        _logger.Info("Collecting engine logs");
        string logsDirectory = _engineDiagnosticsOptions.EngineLogsDirectory;
        // Only files in the logs directory whose names match this prefix pattern are collected.
        var logPaths = _fileSystemService.GetFiles(logsDirectory, "EndpointProtectionService*");
        CopyFiles(Path.Combine(directory, "logs"), logPaths);
    }

    private void CopyFiles(string destinationDirectory, IEnumerable<string> filePathsToCopy)
    {
        // Each file's copy result is discarded, so one log that cannot be copied does not stop the
        // rest.
        filePathsToCopy.ForEach(sourceFileName => { CopyFile(destinationDirectory, sourceFileName); });
    }

    private bool CopyFile(string destinationDirectory, string sourceFileName)
    {
        return _fileSystemService.TryCopyToDirectory(sourceFileName, destinationDirectory).IsSuccess;
    }

    private async Task SaveServiceInfoToDirectory(string diagnosticsDirectory)
    {
        _logger.Info("Collecting service info");
        var content = await GetServiceInfo();

        CreateFile(Path.Combine(diagnosticsDirectory, "serviceInfo.txt"), content);
    }

    private async Task<string> GetServiceInfo()
    {
        // The five values are gathered one after another, and each version call is awaited in
        // turn. Each value goes on its own line, and the text ends with a newline.
        return $"Realtime status: {_realtimeProtectionScanner.Status} " +
                 Environment.NewLine +
                 $"Is scan in progress: {_manualScanner.IsScanning()}" +
                 Environment.NewLine +
                 $"Engine version: {await _productInformationProvider.GetEngineVersion()}" +
                 Environment.NewLine +
                 $"EPP version: {await _productInformationProvider.GetEppVersion()}" +
                 Environment.NewLine +
                 $"VDF version: {await _productInformationProvider.GetVdfVersion()}" +
                 Environment.NewLine;
    }
}
