/*
 * Decides when to measure the engine's temp and logs folders, and publishes
 * AntivirusEngineSizeThresholdReached when their combined size reaches the configured threshold. A
 * measurement is triggered once by the first RealtimeProtectionChanged event and by every check
 * interval. An interval that arrives during scan initialization or a scan is deferred to the next
 * FileScanCompleted. Two flags carry this state between handlers. The measurement runs through the
 * task starter, so every handler returns immediately.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Options;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Tasks;
using TaskExtension = Calvelix.Utilities.TaskExtension;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class AntivirusEngineSizeThresholdReachedDetector
    : IHandle<RealtimeProtectionChanged>,
        IHandle<AntivirusEngineSizeCheckIntervalPassed>,
        IHandle<FileScanCompleted>
{
    private readonly IScanStarter _scanStarter;
    private readonly IFileSystemService _fileSystemService;
    private readonly ITaskStarter _taskStarter;
    private readonly IEventAggregator _eventAggregator;
    private readonly AntivirusEngineAnalyticsOptions _analyticsOptions;
    private readonly AntivirusCoreOptions _antivirusOptions;
    /// <summary>
    /// Set by the first RealtimeProtectionChanged and never cleared, so later protection changes do
    /// not measure again.
    /// </summary>
    private bool _wasSentOnAppStart;
    /// <summary>
    /// Set when an interval arrives while a scan is initializing or running, and cleared by the
    /// next FileScanCompleted. Several intervals during one scan therefore still produce a single
    /// deferred measurement.
    /// </summary>
    private bool _isWaitingForScanToFinish;

    public AntivirusEngineSizeThresholdReachedDetector(
        IScanStarter scanStarter,
        IFileSystemService fileSystemService,
        IEventAggregator eventAggregator,
        ITaskStarter taskStarter,
        AntivirusEngineAnalyticsOptions analyticsOptions,
        AntivirusCoreOptions antivirusOptions)
    {
        _scanStarter = scanStarter;
        _fileSystemService = fileSystemService;
        _taskStarter = taskStarter;
        _analyticsOptions = analyticsOptions;
        _antivirusOptions = antivirusOptions;
        _eventAggregator = eventAggregator;
        _eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(AntivirusEngineSizeCheckIntervalPassed message, CancellationToken cancellationToken)
    {
        bool isScanInProgress = _scanStarter.IsInitializationOrScanInProgress();

        if (isScanInProgress)
        {
            // The measurement is deferred instead of dropped; FileScanCompleted picks it up.
            _isWaitingForScanToFinish = true;

            return Task.CompletedTask;
        }

        StartEngineAnalyticsTask();

        return Task.CompletedTask;
    }

    public Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        // A scan completion that has no deferred check waiting is ignored.
        if (!_isWaitingForScanToFinish)
        {
            return Task.CompletedTask;
        }

        _isWaitingForScanToFinish = false;
        StartEngineAnalyticsTask();

        return Task.CompletedTask;
    }

    public Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        if (_wasSentOnAppStart)
        {
            return Task.CompletedTask;
        }

        _wasSentOnAppStart = true;
        StartEngineAnalyticsTask();

        return Task.CompletedTask;
    }

    private void StartEngineAnalyticsTask()
    {
        // The task starter runs the measurement, and the handler does not wait for it.
        _taskStarter.Start(SendEngineAnalyticsIfNeeded);
    }

    private void SendEngineAnalyticsIfNeeded()
    {
        // Both folders sit under AppDataDirectory, and files in their subdirectories count toward
        // each size.
        long tempFolderSizeInBytes = _fileSystemService.GetDirectorySizeInBytes(Path.Combine(_antivirusOptions.AppDataDirectory, "temp"), includeSubDirectories: true);
        long logsFolderSizeInBytes = _fileSystemService.GetDirectorySizeInBytes(Path.Combine(_antivirusOptions.AppDataDirectory, "logs"), includeSubDirectories: true);
        long totalSizeInBytes = tempFolderSizeInBytes + logsFolderSizeInBytes;

        // The threshold itself counts as reached. For example, with a 1,000-byte threshold, 600
        // bytes of temp plus 400 bytes of logs gives exactly 1,000 and publishes, while 999
        // returns without publishing.
        if (totalSizeInBytes < _analyticsOptions.SizeInBytesThreshold)
        {
            return;
        }

        // The publish is not awaited, and no token is passed. The event carries the two separate
        // sizes, and receivers add them up themselves.
        TaskExtension.Forget(
            _eventAggregator.PublishAsync(
                new AntivirusEngineSizeThresholdReached
                {
                    TempSizeInBytes = tempFolderSizeInBytes,
                    LogsSizeInBytes = logsFolderSizeInBytes,
                }));
    }
}
