/*
 * Starts a scan in the background in two steps: it waits for any running database update, then
 * hands a command to the scanner. It also handles cancellation and step failures. StartAsync runs
 * StartScanInitialization on the thread pool, which refuses to start when the subscription has
 * expired. TryInitialize then records the scan and publishes ScanInitializationStarted under the
 * lock, and the StepsExecutor runs the steps. TryInitialize, StartScan, Cancel and OnStepFailed
 * all take the same _lock, so a cancel cannot interleave with creating the steps or starting the
 * scanner.
 */
using NLog;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.Contracts.Update;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ExternalDevices.Managers;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.Scanning.Options;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using ScanType = Calvelix.AntivirusService.Contracts.Scanning.Models.ScanType;

namespace Calvelix.AntivirusService.Features.Scanning.Starters;

public partial class ScanStarter : IScanStarter
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ScanOptions _scanOptions;
    private readonly IManualScanner _scanner;
    private readonly IAntivirusSubscriptionExpirationInfoProvider _subscriptionExpirationInfoProvider;
    private readonly IExternalDeviceForScanProvider _externalDeviceForScanProvider;
    private readonly ITimeProvider _timeProvider;
    private readonly IUpdater _updater;
    private readonly IScanRepository _scanRepository;
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly AsyncLock _lock = new AsyncLock();
    /// <summary>
    /// Per-run state set by TryInitialize and copied into the completion events; each new run
    /// overwrites it.
    /// </summary>
    private bool _isScheduled;
    private int _scanId;
    private ScanType _scanType;
    /// <summary>
    /// Null until the first run; afterwards it holds the latest run's executor, whose Finished flag
    /// feeds IsInitializationOrScanInProgress.
    /// </summary>
    private StepsExecutor _steps;

    public ScanStarter(
        IManualScanner manualScanner,
        IEventAggregator eventAggregator,
        ITimeProvider timeProvider,
        IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
        IScanRepository scanRepository,
        IUpdater updater,
        IExternalDeviceForScanProvider externalDeviceForScanProvider,
        ScanOptions scanOptions)
    {
        _scanner = manualScanner;
        _eventAggregator = eventAggregator;
        _timeProvider = timeProvider;
        _subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;
        _externalDeviceForScanProvider = externalDeviceForScanProvider;
        _scanRepository = scanRepository;
        _scanOptions = scanOptions;
        _updater = updater;

        _eventAggregator.Subscribe(this);
    }

    public Task StartAsync(ScanRequest request)
    {
        // Wraps a ready request in an already-completed factory so both overloads follow the same
        // path.
        return StartAsync(() => Task.FromResult(request));
    }

    /// <summary>
    /// Starts scan in the background.
    /// </summary>
    public Task StartAsync(Func<Task<ScanRequest>> getRequest)
    {
        // The returned task completes once the steps have run or initialization was refused, not
        // when the scan itself ends.
        return Task.Run(() => StartScanInitialization(getRequest));
    }

    public bool IsInitializationOrScanInProgress()
    {
        // With no run yet, _steps?.Finished is null rather than false, so it counts as idle;
        // otherwise work is in progress while steps remain or the scanner is scanning.
        return _steps?.Finished == false || _scanner.IsScanning();
    }

    public async Task Cancel(bool isCancelBySystem)
    {
        using var _ = await _lock.LockAsync();
        var isAnyInProgress = IsInitializationOrScanInProgress();
        if (!isAnyInProgress)
        {
            return;
        }

        // Captured before cancelling so the branch below reflects the state at the moment Cancel
        // was called.
        var wasScanning = _scanner.IsScanning();

        // Stops the remaining initialization steps; TryCancelScan is still called even if the
        // scanner never started.
        _steps?.Cancel();

        var wasCanceled = await _scanner.TryCancelScan();
        var lastInitializationStep = _steps?.LastInProgress?.Step;

        // The run ended during initialization, so a before-start completion with failedToStart
        // false and the last step in progress is published.
        if (!wasScanning)
        {
            await NotifyScanFinishedBeforeStart(false, lastInitializationStep, null);
            return;
        }

        // When a running scan was cancelled successfully, nothing is published here.
        if (!wasCanceled)
        {
            await NotifyScanFailedToCancel(isCancelBySystem, lastInitializationStep);
        }
    }

    public void Dispose()
    {
        _scanner?.Dispose();
    }

    private async Task StartScanInitialization(Func<Task<ScanRequest>> getRequest)
    {
        // Checked before taking the lock, so an expired subscription never creates steps or a scan
        // record.
        if (await _subscriptionExpirationInfoProvider.IsExpired())
        {
            _logger.Warn("Subscription has expired. Scan will not be started.");
            return;
        }

        var initialized = await TryInitialize(getRequest);
        if (!initialized)
        {
            return;
        }

        // Runs outside the lock, so Cancel can take it between steps; _steps is the executor that
        // TryInitialize just created.
        await _steps.ExecuteAllSteps();
    }

    private async Task<bool> TryInitialize(Func<Task<ScanRequest>> getRequest)
    {
        using var _ = await _lock.LockAsync();
        // A second request while one is initializing or scanning is dropped, not queued.
        if (IsInitializationOrScanInProgress())
        {
            _logger.Warn("Scan is already in progress. New scan will not be started.");
            return false;
        }

        // Taken before the request factory runs; the same value goes into the scan record, the
        // started event and the command.
        var startDate = _timeProvider.NowUtc();
        var request = await getRequest();
        // GetSteps is an iterator, so its body runs only when the executor enumerates it,
        // capturing request and startDate.
        _steps = new StepsExecutor(GetSteps(request, startDate));
        _isScheduled = request.ScheduleId.HasValue;
        _scanType = request.Type;

        // _scanId is assigned before the started event and the scan command are built, since both
        // carry it.
        _scanId = await _scanRepository.AddScan(request.Type.ToPersistence(), request.ScheduleId, startDate);

        await NotifyScanInitializationStarted(request, startDate);

        return true;
    }

    private IEnumerable<StartStep> GetSteps(ScanRequest request, DateTime startDate)
    {
        // The update wait gets a zero minimum delay, whereas the scanning step uses
        // ScanOptions.MinimumDelayBetweenSteps through the other overload.
        yield return CreateStep(InitializationStep.UpdatingDb, TimeSpan.Zero, _ => WaitForCurrentUpdateCompletion());
        yield return CreateStep(InitializationStep.Scanning, ct => StartScan(request, startDate, ct));
    }

    private StartStep CreateStep(InitializationStep step, Func<CancellationToken, Task> action = null)
    {
        return new StartStep(step, _eventAggregator, _scanOptions.MinimumDelayBetweenSteps, action, OnStepFailed);
    }

    private StartStep CreateStep(InitializationStep step, TimeSpan minimumStepDelay,
        Func<CancellationToken, Task> action = null)
    {
        return new StartStep(step, _eventAggregator, minimumStepDelay, action, OnStepFailed);
    }

    private static void LogPaths(IEnumerable<string> paths)
    {
        _logger.Info($"Scan paths: {string.Join(", ", paths)}");
    }

    private async Task StartScan(ScanRequest request, DateTime startDate, CancellationToken token)
    {
        // Logged before the lock, so the paths appear even if the run is cancelled while this step
        // waits.
        LogPaths(request.Paths);

        using var _ = await _lock.LockAsync();
        // Cancel may have run while this step waited for the lock; checking the token here keeps a
        // cancelled run from starting the scanner.
        if (token.IsCancellationRequested)
        {
            return;
        }

        var command = await CreateScanCommand(request, startDate);
        await _scanner.StartScan(command);
    }

    private async Task<StartScanCommand> CreateScanCommand(ScanRequest request, DateTime startDate)
    {
        var paths = await _externalDeviceForScanProvider.GetOrExcludePathsForScan(request.Type);
        // The provider's paths are appended after the request's paths; for example, request paths
        // [A] and provider paths [B, C] give [A, B, C].
        var preparedForScanningPaths = request.Paths.Concat(paths).ToArray();

        return new StartScanCommand
        {
            Type = request.Type.ToCore(),
            Paths = preparedForScanningPaths,
            ScheduleId = request.ScheduleId,
            IsMissedSchedule = request.IsMissedSchedule,
            StartDate = startDate,
            ScanId = _scanId
        };
    }

    private async Task WaitForCurrentUpdateCompletion()
    {
        var updateJob = _updater.CurrentUpdateJob;
        // The step's cancellation token is not passed, so this wait continues after Cancel;
        // DelayAfterUpdate is handed to the job's wait.
        await updateJob.WaitUntilFinishedWithDelay(_scanOptions.DelayAfterUpdate);
    }

    private async Task OnStepFailed(InitializationStep step, Exception exception)
    {
        // Logged before waiting for the lock, so the error is recorded even while another
        // operation holds it.
        _logger.Error(exception, $"Something went wrong when trying to start scan. Failed step: {step}");

        using var _ = await _lock.LockAsync();

        _steps?.Cancel();
        await _scanner.TryCancelScan();

        // failedToStart true, together with the failing step and its exception, tells this apart
        // from a cancel during initialization.
        await NotifyScanFinishedBeforeStart(true, step, exception);
    }

    #region Notify

    private async Task NotifyScanInitializationStarted(ScanRequest request, DateTime startDate)
    {
        var pushEvent = new ScanInitializationStarted
        {
            ScanType = request.Type,
            ScheduleId = request.ScheduleId,
            IsScheduleMissed = request.IsMissedSchedule,
            StartedAt = startDate,
            ScanId = _scanId
        };

        await _eventAggregator.PublishAsync(pushEvent);
    }

    private async Task NotifyScanFinishedBeforeStart(bool failedToStart,
        InitializationStep? lastInitializationStep, Exception exception)
    {
        // Zero counts and zero elapsed time, because the scanner never ran; ScanPaths is empty for
        // the same reason.
        var pushEvent = new FileScanCompleted
        {
            TotalFilesScanned = 0,
            TotalThreatsFound = 0,
            WasCancelled = true,
            WasCancelledBeforeStart = true,
            FailedToStart = failedToStart,
            CompletedAt = _timeProvider.NowUtc(),
            WasScheduled = _isScheduled,
            WasError = false,
            FailedToCancel = false,
            TimePassed = TimeSpan.Zero,
            IsSystemAction = false,
            LastInitializationStep = lastInitializationStep,
            ScanType = _scanType,
            Exception = exception,
            ScanId = _scanId,
            ScanPaths = []
        };
        await _eventAggregator.PublishAsync(pushEvent);
    }

    private async Task NotifyScanFailedToCancel(bool isSystemAction, InitializationStep? lastInitializationStep)
    {
        // WasError and FailedToCancel mark a running scan that would not stop, and IsSystemAction
        // carries Cancel's isCancelBySystem.
        var pushEvent = new FileScanCompleted
        {
            TotalFilesScanned = 0,
            TotalThreatsFound = 0,
            WasCancelled = true,
            WasCancelledBeforeStart = false,
            FailedToStart = false,
            CompletedAt = _timeProvider.NowUtc(),
            WasScheduled = _isScheduled,
            WasError = true,
            FailedToCancel = true,
            TimePassed = TimeSpan.Zero,
            IsSystemAction = isSystemAction,
            LastInitializationStep = lastInitializationStep,
            ScanType = _scanType,
            Exception = null,
            ScanId = _scanId,
            ScanPaths = []
        };

        await _eventAggregator.PublishAsync(pushEvent);
    }

    #endregion
}
