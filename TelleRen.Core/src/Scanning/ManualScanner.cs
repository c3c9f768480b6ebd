using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Events;
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.Scanning.Options;
using TelleRen.Core.Scanning.ScanProgressStrategies;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace TelleRen.Core.Scanning;

/// <summary>
/// Runs one engine scan at a time and turns the engine's scan events into the contract events,
/// tagged with the scan id of the command that started the scan.
/// </summary>
public class ManualScanner : IManualScanner
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly ManualScannerOptions _options;
    private readonly IScannerClient _scannerClient;
    private readonly IScannerNotifier _scannerNotifier;
    private readonly IScanProgressCalculatorFactory _scanProgressCalculatorFactory;
    private readonly ITimeProvider _timeProvider;
    private readonly AsyncLock _lock = new AsyncLock();
    private readonly IDisposable _scanStatisticsChangedObserver;

    private ScanContext? _context;

    public ManualScanner(
        ManualScannerOptions options,
        IScannerClient scannerClient,
        IScannerNotifier scannerNotifier,
        IScanProgressCalculatorFactory scanProgressCalculatorFactory,
        ITimeProvider timeProvider)
    {
        _options = options;
        _scannerClient = scannerClient;
        _scannerNotifier = scannerNotifier;
        _scanProgressCalculatorFactory = scanProgressCalculatorFactory;
        _timeProvider = timeProvider;

        _scannerNotifier.ScanStatusChanged += OnScanStatusChanged;
        _scannerNotifier.FilesToScanCounted += OnFilesToScanCounted;
        _scannerNotifier.ThreatFound += OnThreatFound;
        _scannerNotifier.ScanFinished += OnScanFinished;
        _scanStatisticsChangedObserver = CreateScanStatisticsChangedObserver();
    }

    public event EventHandler<ScanFinished> ScanFinished;
    public event EventHandler<ScanStarted> ScanStarted;
    public event EventHandler<ScanStatisticsChanged> ScanStatisticsChanged;
    public event EventHandler<ThreatFound> ThreatFound;
    public event EventHandler<ulong> TotalAmountOfFilesToBeScannedCalculated;

    public bool IsScanning()
    {
        return _context?.ScanState.IsScanning ?? false;
    }

    public int? GetActiveScanId()
    {
        var context = _context;
        return context is not null && context.ScanState.IsScanning ? context.Command.ScanId : null;
    }

    /// <summary>
    /// A call while a scan runs does nothing. When the engine refuses to start, the state is
    /// finished again and the exception goes to the caller.
    /// </summary>
    public async Task StartScan(StartScanCommand command)
    {
        using (await _lock.LockAsync())
        {
            if (IsScanning())
            {
                return;
            }

            var startedAt = _timeProvider.NowUtc();
            var scanState = new ScanState(command, startedAt);
            scanState.UpdateToStarting();
            _context = new ScanContext
            {
                ScanState = scanState,
                Command = command,
                ScanProgressCalculator = await _scanProgressCalculatorFactory.Create(command.Type, scanState)
            };

            try
            {
                await Start(command);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"Could not start the scan. Type: {command.Type}, scheduleId: {command.ScheduleId}");
                scanState.UpdateToFinished(startedAt);
                throw;
            }
        }
    }

    public async Task<bool> TryCancelScan()
    {
        if (!IsScanning())
        {
            return false;
        }

        try
        {
            await _scannerClient.Cancel();
            return true;
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Could not cancel the scan");
            return false;
        }
    }

    private Task Start(StartScanCommand command)
    {
        return command.Type switch
        {
            ScanType.Full => _scannerClient.StartFullScan(),
            ScanType.Quick => _scannerClient.StartQuickScan(),
            ScanType.SelectedFiles or ScanType.ExternalDevice => _scannerClient.StartCustomScan(command.Paths),
            _ => throw new ArgumentException($"A {command.Type} scan cannot be started manually.")
        };
    }

    /// <summary>
    /// Every file that was not an error is counted, but listeners get only the latest count of
    /// each interval.
    /// </summary>
    private IDisposable CreateScanStatisticsChangedObserver()
    {
        return Observable
            .FromEventPattern<EventHandler<FileItem>, FileItem>(
                h => _scannerNotifier.FileScanned += h,
                h => _scannerNotifier.FileScanned -= h)
            .Where(args => args.EventArgs.ScanResult != FileScanResult.Error)
            .Select(args => CreateScanStatisticsChanged(args.EventArgs))
            .Where(statistics => statistics is not null)
            .Sample(_options.ScanStatisticsChangedNotificationInterval)
            .Subscribe(statistics => ScanStatisticsChanged?.Invoke(this, statistics));
    }

    private ScanStatisticsChanged? CreateScanStatisticsChanged(FileItem file)
    {
        var context = _context;
        if (context is null)
        {
            return null;
        }

        var filesScannedCount = context.ScanState.IncrementFilesScannedCount();
        var calculator = context.ScanProgressCalculator;
        return new ScanStatisticsChanged
        {
            CurrentFilePath = file.FilePath,
            FilesScannedCount = filesScannedCount,
            ProgressPercentage = calculator.IsPercentageAvailable() ? calculator.Calculate(filesScannedCount) : null
        };
    }

    private void OnScanStatusChanged(object sender, ScanStatus status)
    {
        var context = _context;
        if (context is null || !context.ScanState.IsScanning)
        {
            _logger.Warn("Not scanning, scan status changed notification received.");
            return;
        }

        if (status != ScanStatus.InProgress)
        {
            return;
        }

        context.ScanState.UpdateToInProgress();
        ScanStarted?.Invoke(this, new ScanStarted
        {
            Paths = context.Command.Paths,
            Type = context.Command.Type,
            ScheduleId = context.Command.ScheduleId,
            StartedAt = context.ScanState.StartedAt,
            ScanId = context.Command.ScanId
        });
    }

    private void OnFilesToScanCounted(object sender, ulong count)
    {
        _context?.ScanState.UpdateFilesToScanCount(count);
        TotalAmountOfFilesToBeScannedCalculated?.Invoke(this, count);
    }

    private void OnThreatFound(object sender, MalwareItem malware)
    {
        ThreatFound?.Invoke(this, new ThreatFound
        {
            FilePath = malware.FilePath,
            ThreatName = malware.MalwareName,
            ThreatType = ThreatTypeParser.Parse(malware.MalwareName),
            FoundTimeUtc = _timeProvider.NowUtc(),
            FoundByRealtimeProtection = false,
            ScanId = _context?.Command.ScanId
        });
    }

    private void OnScanFinished(object sender, ScanStatistic statistic)
    {
        var context = _context;
        if (context is null || !context.ScanState.IsScanning)
        {
            _logger.Warn("Not scanning, scan finished notification received.");
            return;
        }

        var scanState = context.ScanState;
        scanState.UpdateToFinished(_timeProvider.NowUtc());
        ScanFinished?.Invoke(this, new ScanFinished
        {
            FinishedAt = scanState.FinishedAt!.Value,
            TimePassed = scanState.PassedTime!.Value,
            FilesScannedCount = statistic.ScannedFilesCount,
            ThreatsCount = statistic.InfectedFilesCount,
            WasCancelled = statistic.EndScanStatus == ScanStatus.Canceled,
            WasScheduled = context.Command.ScheduleId.HasValue,
            WasError = false,
            ScanType = context.Command.Type,
            ScanId = context.Command.ScanId,
            ScanPaths = context.Command.Paths
        });
    }

    public void Dispose()
    {
        _scanStatisticsChangedObserver.Dispose();
        _scannerNotifier.ScanStatusChanged -= OnScanStatusChanged;
        _scannerNotifier.FilesToScanCounted -= OnFilesToScanCounted;
        _scannerNotifier.ThreatFound -= OnThreatFound;
        _scannerNotifier.ScanFinished -= OnScanFinished;
    }
}
