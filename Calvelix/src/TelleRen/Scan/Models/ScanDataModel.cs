/*
 * Keeps a bindable snapshot of the current antivirus scan, built from scan events delivered
 * through Caliburn.Micro handlers: whether a scan is running, its type and step, the current file,
 * the file count, progress and elapsed time. Start and initialization events record the start
 * time, reset counters and start a timer whose callback re-raises change notifications, so the
 * elapsed time keeps moving. A finished scan or loss of the service stops that timer. When the
 * service becomes available again, the active scan is fetched from the scan client so that state
 * can be rebuilt without the events that were missed.
 */
using Caliburn.Micro;
using TelleRen.Threats.Events;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Timing;

namespace TelleRen.Scan.Models;

public class ScanDataModel : PropertyChangedBase,
    IHandle<ManualScanFinished>,
    IHandle<FileScanStarted>,
    IHandle<ScanInitializationStarted>,
    IHandle<ThreatsChanged>,
    IHandle<AntivirusServiceAvailabilityChanged>,
    IHandle<ScanStatisticsChanged>,
    IHandle<ScanInitializationChanged>, IScanDataModel
{
    private readonly ITimeProvider _timeProvider;
    private readonly IScanClient _scanClient;
    /// <summary>
    /// Drives the periodic notification refresh while a scan runs. It is started from
    /// ResetVariables and stopped by ScanCompleted or by loss of the service.
    /// </summary>
    private readonly ITimerObsolete _timer;
    private readonly IUpdateClient _updateClient;
    private string? _currentFile;
    private bool _isScanInProgress;
    private bool _isScheduledScan;
    private double? _progressPercentage;
    /// <summary>
    /// Null until a start event arrives, and TimePassed is zero while it is null.
    /// </summary>
    private DateTime? _scanStartedAt;
    private ScanType _scanType;
    private InitializationStep _scanState;

    public ScanDataModel(IScanClient scanClient, ITimerObsolete timer, ITimeProvider timeProvider,
        IUpdateClient updateClient)
    {
        _timeProvider = timeProvider;
        _scanClient = scanClient;
        _timer = timer;
        _updateClient = updateClient;
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message,
        CancellationToken cancellationToken)
    {
        // The service went away, so refreshing stops but the last known values stay as they are.
        if (!message.IsAvailable)
        {
            _timer.Stop();
            return;
        }

        // A null result, whatever its cause, is handled the same as no active scan.
        var scan = (await _scanClient.GetActiveScan()).ValueOrDefault;
        if (scan == null)
        {
            ScanCompleted();
            return;
        }

        // A scan that has an end date has already finished, so it is shown as completed rather
        // than resumed.
        if (scan.EndDate.HasValue)
        {
            ScanCompleted();
            return;
        }

        // The fetched scan carries no step, so a running update is taken to mean the
        // database-update step, and scanning otherwise.
        var currentScanState = await GetCurrentScanState();
        ScanStarted(scan.StartDate, scan.ScheduleId.HasValue, currentScanState, scan.Type);
    }

    public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        ScanStarted(message.StartedAt, message.ScheduleId.HasValue, InitializationStep.Scanning, message.ScanType);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        ScanCompleted();
        return Task.CompletedTask;
    }

    public Task HandleAsync(ScanInitializationChanged message, CancellationToken cancellationToken)
    {
        // Initialization counts as work in progress. The percentage is cleared because no file
        // progress exists during these steps.
        IsScanInProgress = true;
        ProgressPercentage = null;
        // A step without text (the switch default) keeps the previous CurrentFile instead of
        // blanking it.
        CurrentFile = GetScanInitializationText(message.CurrentStep) ?? CurrentFile;
        ScanState = message.CurrentStep;
        return Task.CompletedTask;
    }

    public Task HandleAsync(ScanInitializationStarted message, CancellationToken token)
    {
        ScanInitializationStarted(message.ScheduleId.HasValue, message.StartedAt, message.ScanType,
            InitializationStep.UpdatingDb);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ScanStatisticsChanged message, CancellationToken cancellationToken)
    {
        CurrentFile = message.FileName;
        // FilesScanned has no notifying setter, so bindings see this value only on the next
        // NotifyPropertiesChanged call, such as a refresh timer tick.
        FilesScanned = message.Number;
        ProgressPercentage = message.Percentage;
        return Task.CompletedTask;
    }
    
    public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
    {
        NotifyPropertiesChanged();
        return Task.CompletedTask;
    }

    public long FilesScanned { get; private set; }
    
    /// <summary>
    /// Computed on every read. It changes for bindings only when NotifyPropertiesChanged raises it.
    /// </summary>
    public TimeSpan TimePassed => CalculatePassedTime();

    public bool IsScanInProgress
    {
        get => _isScanInProgress;
        private set => Set(ref _isScanInProgress, value);
    }

    public bool IsScheduledScan
    {
        get => _isScheduledScan;
        private set => Set(ref _isScheduledScan, value);
    }

    public double? ProgressPercentage
    {
        get => _progressPercentage;
        private set => Set(ref _progressPercentage, value);
    }

    public string? CurrentFile
    {
        get => _currentFile;
        private set => Set(ref _currentFile, value);
    }

    public InitializationStep ScanState
    {
        get => _scanState;
        private set => Set(ref _scanState, value);
    }

    public ScanType ScanType
    {
        get => _scanType;
        private set => Set(ref _scanType, value);
    }

    private async Task<InitializationStep> GetCurrentScanState()
    {
        var isUpdateRunning = (await _updateClient.IsUpdateRunning()).ValueOrDefault;
        return isUpdateRunning ? InitializationStep.UpdatingDb : InitializationStep.Scanning;
    }

    private void ScanInitializationStarted(bool isScheduledScan, DateTime scanStartedAt, ScanType scanType,
        InitializationStep scanState)
    {
        SetAllScanProperties(scanStartedAt, scanType, isScheduledScan, scanState);
        // Initialization clears CurrentFile, while ScanStarted keeps it so the last step text
        // stays visible until statistics arrive.
        ResetVariables();
    }

    private void ScanStarted(DateTime scanStartedAt, bool isScheduledScan, InitializationStep scanState, ScanType type)
    {
        SetAllScanProperties(scanStartedAt, type, isScheduledScan, scanState);
        ResetVariables(false);
    }

    private void ScanCompleted()
    {
        IsScanInProgress = false;
        ScanState = InitializationStep.Complete;
        _timer.Stop();
        NotifyPropertiesChanged();
    }

    private void SetAllScanProperties(DateTime scanStartedAt, ScanType scanType, bool isScheduledScan,
        InitializationStep scanState)
    {
        // Only Complete counts as not running. For example, UpdatingDb and Scanning both set
        // IsScanInProgress to true.
        IsScanInProgress = scanState != InitializationStep.Complete;
        ScanState = scanState;
        IsScheduledScan = isScheduledScan;
        _scanStartedAt = scanStartedAt;
        ScanType = scanType;
    }

    private void StartRefreshTimer()
    {
        var random = new Random();
        // The interval is drawn at random between 30 and 79 ms, because the upper bound of
        // Random.Next is exclusive.
        _timer.Start(TimeSpan.FromMilliseconds(random.Next(30, 80)), () =>
        {
            NotifyPropertiesChanged();
            return Task.CompletedTask;
        }, false);
    }

    private void NotifyPropertiesChanged()
    {
        // These raise notifications even when values did not change, unlike Set, which raises only
        // on a change.
        NotifyOfPropertyChange(() => TimePassed);
        NotifyOfPropertyChange(() => FilesScanned);
        NotifyOfPropertyChange(() => CurrentFile);
        NotifyOfPropertyChange(() => IsScanInProgress);
        NotifyOfPropertyChange(() => ProgressPercentage);
        NotifyOfPropertyChange(() => ScanType);
        NotifyOfPropertyChange(() => ScanState);
    }

    private void ResetVariables(bool clearCurrentFile = true)
    {
        CurrentFile = clearCurrentFile ? null : CurrentFile;
        FilesScanned = 0;
        ProgressPercentage = null;
        NotifyPropertiesChanged();
        // Each start or initialization event starts the timer again after the counters are reset.
        StartRefreshTimer();
    }

    private TimeSpan CalculatePassedTime()
    {
        if (!_scanStartedAt.HasValue)
            return TimeSpan.Zero;

        var time = _timeProvider.NowUtc() - _scanStartedAt.Value;
        // Clamps to zero when the start time is ahead of the provider's clock. For example, a
        // start 2 s in the future gives zero, not −2 s.
        return time < TimeSpan.Zero ? TimeSpan.Zero : time;
    }

    private static string? GetScanInitializationText(InitializationStep scanState)
    {
        // Complete shares the scanning text. Any other step gives null, so the caller keeps its
        // previous text.
        return scanState switch
        {
            InitializationStep.UpdatingDb => Texts.Antivirus_Initialization_Step_Updating,
            InitializationStep.Scanning or InitializationStep.Complete => Texts.Antivirus_Initialization_Step_Scanning,
            _ => null
        };
    }
}
