/*
 * Watches a running scan for stalls. On FileScanStarted it begins watching ScanStatisticsChanged
 * messages with a timeout of ScanOptions.MaxIntervalBetweenFileScans. If no statistics message
 * arrives within that time, it logs a warning and publishes HangingScanDetected. FileScanCompleted
 * disposes the watch, so a scan that ends normally never triggers it.
 */
using System.Reactive.Linq;
using NLog;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Options;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class
    HangingScanDetector : IHandle<FileScanStarted>, IHandle<FileScanCompleted>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IEventAggregator _eventAggregator;
    private readonly ISchedulerProvider _schedulerProvider;
    private readonly ScanOptions _options;

    /// <summary>
    /// The timeout subscription for the scan in progress, which stays null until the first
    /// FileScanStarted arrives.
    /// </summary>
    private IDisposable? _fileScannedObservable;

    public HangingScanDetector(IEventAggregator eventAggregator, ISchedulerProvider schedulerProvider,
        ScanOptions options)
    {
        _schedulerProvider = schedulerProvider;
        _eventAggregator = eventAggregator;
        _options = options;
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        _fileScannedObservable?.Dispose();
        return Task.CompletedTask;
    }

    public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        // Timeout restarts its timer on every statistics message, and the first wait counts from
        // this subscription. The values themselves are ignored; only the error path matters. A
        // timeout ends the sequence, so one subscription reports a hang at most once.
        _fileScannedObservable = _eventAggregator
            .Observe<ScanStatisticsChanged>()
            .Timeout(_options.MaxIntervalBetweenFileScans, _schedulerProvider.GetForTimeBaseOperations())
            .Subscribe(_ => { }, _ => OnHangingScanDetected());
        return Task.CompletedTask;
    }

    private void OnHangingScanDetected()
    {
        _logger.Warn("Hanging scan detected");
        _eventAggregator.PublishAsync(new HangingScanDetected());
    }
}
