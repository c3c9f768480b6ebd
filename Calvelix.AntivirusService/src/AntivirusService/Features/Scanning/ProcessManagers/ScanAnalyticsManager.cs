/*
 * Records analytics for finished scans. Each FileScanCompleted message goes through both checks,
 * so one message can produce an error event, a cancellation event, both or neither. Property
 * values are written as strings: booleans through ToString, and missing data as "None".
 */
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class ScanAnalyticsManager : IHandle<FileScanCompleted>
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;

    public ScanAnalyticsManager(IAnalyticsLogger analyticsLogger,
        IRealtimeProtectionScanner realtimeProtectionScanner, IEventAggregator eventAggregator)
    {
        _analyticsLogger = analyticsLogger;
        _realtimeProtectionScanner = realtimeProtectionScanner;

        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        HandleScanFinishedEvent(message);
        HandleScanCancelledEvent(message);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Reports only when WasError or FailedToStart is set.
    /// </summary>
    private void HandleScanFinishedEvent(FileScanCompleted message)
    {
        var isError = message.WasError || message.FailedToStart;
        if (!isError) return;

        // WasError is split by FailedToCancel into two mutually exclusive flags. For example,
        // WasError and FailedToCancel both true gives FailedDuringScan False and FailedToCancel
        // True. FailedToStart alone gives False for both, with FailedDuringInitialization True.
        var failedDuringScan = message.WasError && !message.FailedToCancel;
        var failedToCancel = message.WasError && message.FailedToCancel;

        // The text is "TypeName: message" taken from the exception, or "None" when there is no
        // exception.
        var exceptionMessage = message.Exception == null
            ? "None"
            : $"{message.Exception.GetType().Name}: {message.Exception.Message}";

        _analyticsLogger.Event("Av_Scan_FinishedWithError", new PropertyDictionary
        {
            { "FailedDuringScan", failedDuringScan.ToString() },
            { "FailedToCancel", failedToCancel.ToString() },
            { "FailedDuringInitialization", message.FailedToStart.ToString() },
            { "ExceptionMessage", exceptionMessage },
            { "IsScheduledScan", message.WasScheduled.ToString() }
        });
    }

    private void HandleScanCancelledEvent(FileScanCompleted message)
    {
        if (!message.WasCancelled) return;

        // The realtime protection status is read when this message is handled, not when the scan
        // was cancelled.
        var isRealtimeProtectionEnabled =
            _realtimeProtectionScanner.Status == RealtimeProtectionStatus.On;
        var lastInitializationStep = message.LastInitializationStep.HasValue
            ? message.LastInitializationStep.Value.ToString()
            : "None";
        var timePassed = message.TimePassed;
        // Hours are the truncated total, so they can exceed 23, while minutes and seconds are
        // components. For example, 26 h 5 min 3 s becomes "26:05:03".
        var scanTime =
            $"{(int)timePassed.TotalHours:00}:{timePassed.Minutes:00}:{timePassed.Seconds:00}";

        _analyticsLogger.Event("Av_Scan_Cancelled", new PropertyDictionary
        {
            { "LastInitializationStep", lastInitializationStep },
            { "ScanTime", scanTime },
            { "IsScheduledScan", message.WasScheduled.ToString() },
            { "ScanType", message.ScanType.ToString() },
            { "IsRealtimeProtectionOn", isRealtimeProtectionEnabled.ToString() }
        });
    }
}
