/*
 * Turns antivirus UI actions and antivirus service events into analytics events, and every
 * analytics call is fired with Forget rather than awaited. UI code calls the public Trigger
 * methods directly. The IHandle implementations react to published events, and some of them first
 * query the scan, scheduled-scan or exclusion clients and report only when that query succeeds.
 * The only shared state is the tray flag: a ScanStartedFromTray event sets it, and the next
 * ManualScanFinished that loads its scan reads it and clears it. Labels are built by joining fixed
 * words with "|" separators.
 */
using System.Globalization;
using System.Text;
using Caliburn.Micro;
using FluentResults;
using TelleRen.Common;
using TelleRen.Common.Analytics;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.Shared.Events;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Analytics;

using Scan = Calvelix.AntivirusService.Contracts.Scanning.Models.Scan;
using ScanType = Calvelix.AntivirusService.Contracts.Scanning.Models.ScanType;

public class AntivirusAnalytics :
    IAntivirusAnalytics,
    IHandle<FileScanStarted>,
    IHandle<ManualScanFinished>,
    IHandle<ScanStartedFromTray>,
    IHandle<ThreatsResolved>,
    IHandle<ScanScheduleUpdated>,
    IHandle<ScheduledScanDeleted>,
    IHandle<AntivirusEngineConnectionFailed>,
    IHandle<ThreatAdded>
{
    private readonly IAnalyticsController _analyticsController;
    private readonly IScanClient _scanClient;
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly IExclusionClient _exclusionClient;
    /// <summary>
    /// Set by ScanStartedFromTray, then read and reset in TriggerManualScanEvents. It carries no
    /// scan id, so it applies to whichever manual scan finishes next.
    /// </summary>
    private bool _isScanStartedFromTray;

    public AntivirusAnalytics(
        IAnalyticsController analyticsController,
        IScanClient scanClient,
        IScheduledScanClient scheduledScanClient,
        IExclusionClient exclusionClient)
    {
        _analyticsController = analyticsController;
        _scanClient = scanClient;
        _scheduledScanClient = scheduledScanClient;
        _exclusionClient = exclusionClient;
    }

    public void TriggerOnEvent(bool isRealtimePaused, bool isCalledFromTray)
    {
        // Turning protection on while it is paused is reported as a pause ended by the user, not
        // as a toggle, and that event ignores isCalledFromTray.
        if (isRealtimePaused)
        {
            TriggerRealtimeUnpauseEvent(true);
            return;
        }

        TriggerRealtimeToggleEvent(true, isCalledFromTray);
    }

    public void TriggerOffEvent(bool isCalledFromTray = false)
    {
        TriggerRealtimeToggleEvent(false, isCalledFromTray);
    }

    public void TriggerRealtimePauseEvent(PauseOptions pauseOption, bool isCalledFromTray)
    {
        // A manual pause is reported as realtime protection switched off. Every other pause option
        // uses its ToLabel text, with "|Tray" added when the call came from the tray.
        if (pauseOption == PauseOptions.Manual)
        {
            TriggerRealtimeToggleEvent(false, isCalledFromTray);
            return;
        }

        string label = pauseOption.ToLabel() + (isCalledFromTray ? "|Tray" : string.Empty);
        _analyticsController.TriggerButtonClickEvent("AntivirusPauseRealtimeProtection", label).Forget();
    }

    public void TriggerRealtimeUnpauseEvent(bool isTriggeredByUser)
    {
        string label = isTriggeredByUser ? "PauseEndedByUser" : "PauseEnded";
        _analyticsController.TriggerAppStatusEvent("RealtimeProtectionEnabledAfterPause", label).Forget();
    }

    public void TriggerManualScanEvent(ScanType scanType, bool isFromTray = false)
    {
        var label = new StringBuilder(30);
        label.Append("StartManualScan|");
        // The tray marker is appended without a separator. A full scan started from the tray gives
        // "StartManualScan|TrayFull", and one started elsewhere gives "StartManualScan|Full".
        label.Append(isFromTray ? "Tray" : "");
        label.Append(scanType.ToString());

        _analyticsController.TriggerButtonClickEvent("AntivirusScan", label.ToString()).Forget();
    }

    public void TriggerCustomScanCancelClickEvent()
    {
        _analyticsController.TriggerButtonClickEvent("AntivirusCancelFileSelection").Forget();
    }

    public void TriggerViewQuarantineClickEvent()
    {
        _analyticsController.TriggerButtonClickEvent("AntivirusViewThreats").Forget();
    }

    public async Task TriggerScheduledScanToggledEvent(ScanType scanType, bool isEnabled)
    {
        // Disabling a quick scan gives "Off|Quick". A scan type other than Full, Quick or
        // SelectedFiles gives "Off|".
        var scheduledScanAction = GetScheduledScanStatusLabel(isEnabled) + "|" + GetScheduledScanTypeLabel(scanType);
        _analyticsController.TriggerSettingsChangeEvent(new EventData
        {
            Action = "ScheduledScan",
            Label = scheduledScanAction
        }).Forget();

        // The client is queried only when a schedule is disabled. If the query fails,
        // ValueOrDefault is false, so the extra ScheduledScansOff event is skipped.
        if (!isEnabled && (await _scheduledScanClient.AreAllScheduledScansDisabled()).ValueOrDefault)
        {
            _analyticsController.TriggerSettingsChangeEvent(new EventData { Action = "ScheduledScansOff" }).Forget();
        }
    }

    public Task HandleAsync(AntivirusEngineConnectionFailed message, CancellationToken cancellationToken)
    {
        _analyticsController.TriggerAntivirusScanStateEvent("AntivirusEngineConnectionFailed").Forget();

        return Task.CompletedTask;
    }

    public async Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        (await _exclusionClient.GetScanExclusions()).OnSuccess(exclusions =>
        {
            // This runs only if the exclusion list loads. On failure nothing is sent, not even the
            // scheduled-scan start event.
            TriggerFileScanStartedEvent(exclusions, message.ScheduleId, message.ScanType);
        });
    }

    public async Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        // If the scan lookup fails, no finish, cancel or statistics events are sent, and the tray
        // flag stays set for the next finished scan.
        var scansResult = await _scanClient.GetScan(message.ScanId);
        await scansResult.OnSuccessAsync(async scan => await TriggerManualScanEvents(scan, message));
    }

    public Task HandleAsync(ScanScheduleUpdated message, CancellationToken cancellationToken)
    {
        TriggerScheduledScanAddedOrUpdated(message.ScanType, message.Days, message.Hour, message.Minute);

        return Task.CompletedTask;
    }

    public Task HandleAsync(ScanStartedFromTray message, CancellationToken cancellationToken)
    {
        _isScanStartedFromTray = true;
        return Task.CompletedTask;
    }

    public Task HandleAsync(ScheduledScanDeleted message, CancellationToken cancellationToken)
    {
        TriggerScheduledScanDeleted(message.Type);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ThreatAdded message, CancellationToken cancellationToken)
    {
        // Realtime detections are counted one threat at a time here. Threats from a finished
        // manual scan are reported in bulk from its statistics instead.
        if (message.ScanType == ScanType.RealtimeProtection)
        {
            TriggerThreatsTypeEvent(message.Type, 1);
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(ThreatsResolved message, CancellationToken cancellationToken)
    {
        // Counts use only the successfully resolved ids. Resolve types other than Remove and
        // Restore send nothing.
        switch (message.ResolveType)
        {
            case ResolveType.Remove:
                TriggerThreatsResolvedEvent(message.SuccessfullyResolvedThreatIds.Length);
                return Task.CompletedTask;
            case ResolveType.Restore:
                TriggerThreatsRestoreAndExcludedEvent(message.SuccessfullyResolvedThreatIds.Length);
                return Task.CompletedTask;
            default:
                return Task.CompletedTask;
        }
    }

    private async Task TriggerManualScanEvents(Scan scan, ManualScanFinished message)
    {
        // The flag is read and cleared before anything is awaited, so it is reset even if the
        // statistics request below fails.
        var isFromTray = _isScanStartedFromTray;
        _isScanStartedFromTray = false;
        if (message.WasCancelled)
        {
            TriggerScanCanceledEvent(scan, message, isFromTray);
        }
        else
        {
            TriggerScanFinishedEvent(scan, message, isFromTray);
        }

        // Statistics are fetched after the finish or cancel events, for cancelled scans as well as
        // finished ones. A failed request sends no threat-type events.
        var scanStatsResult = await _scanClient.GetScanStatistics(scan.Id);
        scanStatsResult.OnSuccess(TriggerScanStatisticsEvents);
    }

    private void TriggerScanStatisticsEvents(ScanStatisticsResponse arg)
    {
        // Sends one ThreatType event per type, with that type's total as the value.
        foreach (var threatType in arg.TotalThreatsByType)
        {
            TriggerThreatsTypeEvent(threatType.Key, threatType.Value);
        }
    }

    private void TriggerFileScanStartedEvent(IReadOnlyCollection<ScanExclusion> exclusions, int? scheduleId, ScanType scanType)
    {
        // Each exclusion is classified by PathExtensions.IsDirectory on its path. Both counts are
        // sent even when zero, so 3 files and 1 folder give values 3 and 1.
        var excludedFilesCount = exclusions.Count(s => !PathExtensions.IsDirectory(s.FilePath));
        var excludedFoldersCount = exclusions.Count(t => PathExtensions.IsDirectory(t.FilePath));
        _analyticsController.TriggerAntivirusScanStateEvent("AntivirusExcludeItem", "ExcludeFiles", excludedFilesCount).Forget();
        _analyticsController.TriggerAntivirusScanStateEvent("AntivirusExcludeItem", "ExcludeFolders", excludedFoldersCount).Forget();

        // Only starts that carry a schedule id also send the StartScheduledScan event.
        if (scheduleId != null)
        {
            TriggerScheduledScanEvent(scanType);
        }
    }

    private void TriggerScheduledScanEvent(ScanType scanType)
    {
        var label = new StringBuilder(20);
        label.Append("StartScheduledScan|");
        label.Append(scanType.ToString());

        _analyticsController.TriggerAntivirusScanStateEvent("AntivirusScan", label.ToString()).Forget();
    }

    private void TriggerRealtimeToggleEvent(bool isOn, bool isCalledFromTray = false)
    {
        // Adds "|Tray" after the on/off text when the change came from the tray.
        string label = isOn.ToOnOff() + (isCalledFromTray ? "|Tray" : "");

        _analyticsController.TriggerSettingsChangeEvent(new EventData
        {
            Action = "RealtimeProtection",
            Label = label
        }).Forget();
    }

    private void TriggerScanFinishedEvent(Scan scan, ManualScanFinished message, bool wasStartedFromTray)
    {
        var label = GetScanTypeLabel(scan, wasStartedFromTray);

        // The int cast truncates the elapsed time, so 90.9 seconds is reported as 90. The threat
        // and file totals are cast to int as well.
        _analyticsController.TriggerAntivirusScanStateEvent(
            "AntivirusScanFinishedLength",
            label,
            (int)message.TimePassed.TotalSeconds).Forget();
        _analyticsController.TriggerAntivirusScanStateEvent(
            "AntivirusScanFinished",
            label,
            (int)message.TotalThreatsFound).Forget();
        _analyticsController.TriggerAntivirusScanStateEvent(
            "AntivirusScanFinishedFiles",
            label,
            (int)message.TotalFilesScanned).Forget();
    }

    private void TriggerScanCanceledEvent(Scan scan, ManualScanFinished message, bool wasStartedFromTray)
    {
        var label = GetScanTypeLabel(scan, wasStartedFromTray);

        // A cancellation is recorded as a button click carrying the elapsed seconds, plus a
        // scan-state event carrying the threats found.
        _analyticsController.TriggerButtonClickEvent(
            "CancelAntivirusScan",
            label,
            (int)message.TimePassed.TotalSeconds).Forget();

        _analyticsController.TriggerAntivirusScanStateEvent(
            "AntivirusScanCancelled",
            label,
            (int)message.TotalThreatsFound).Forget();
    }

    private void TriggerThreatsResolvedEvent(int resolvedThreats)
    {
        _analyticsController.TriggerButtonClickEvent(
            "AntivirusResolveThreats",
            "ThreatsResolved",
            resolvedThreats).Forget();
    }

    private void TriggerThreatsRestoreAndExcludedEvent(int resolvedThreats)
    {
        _analyticsController.TriggerButtonClickEvent(
            "AntivirusRestoreAndExclude",
            "ExcludeFiles",
            resolvedThreats).Forget();
    }

    private void TriggerThreatsTypeEvent(string threatType, int count)
    {
        _analyticsController.TriggerAntivirusScanStateEvent("ThreatType", threatType, count).Forget();
    }

    private void TriggerScheduledScanAddedOrUpdated(ScanType type, DayOfWeek[] days, int hour, int minute)
    {
        var action = GetScheduledScanAction(type);
        // Hour and minute are zero-padded and concatenated into one number. For example, 9:05
        // becomes "0905", which parses to 905, and 14:30 becomes 1430. The invariant culture keeps
        // the parse independent of the user's locale.
        var scanTimeEncodedInNumber = int.Parse($"{hour:00}{minute:00}", NumberStyles.Integer, CultureInfo.InvariantCulture);
        // Each day becomes the first two letters of its enum name, so Monday and Friday give
        // "Mo|Fr". An empty array gives an empty label.
        var label = string.Join("|", days.Select(static t => t.ToString().Substring(0, 2)));

        _analyticsController.TriggerSettingsChangeEvent(new EventData
        {
            Action = action,
            Label = label,
            Value = scanTimeEncodedInNumber
        }).Forget();
    }

    private void TriggerScheduledScanDeleted(ScanType type)
    {
        var label = GetScheduledScanTypeLabel(type);

        _analyticsController.TriggerSettingsChangeEvent(new EventData
        {
            Action = "ScheduledScanDeleted",
            Label = label
        }).Forget();
    }

    private static string GetScanTypeLabel(Scan scan, bool wasStartedFromTray)
    {
        // Realtime scans get only "Realtime", with no origin or tray part.
        if (scan.Type == ScanType.RealtimeProtection)
        {
            return FormatScanType(scan.Type);
        }

        // A scheduled quick scan not started from the tray gives "Scheduled|Quick". A manual full
        // scan started from the tray gives "Manual|TrayFull".
        var scanFrom = scan.ScheduleId.HasValue ? "Scheduled" : "Manual";
        var startMode = wasStartedFromTray ? "Tray" : string.Empty;
        var scanType = FormatScanType(scan.Type);
        return scanFrom + "|" + startMode + scanType;
    }

    private static string GetScheduledScanAction(ScanType type) => "ScheduledScan" + GetScheduledScanTypeLabel(type).WithPrefixIfNotEmpty("|");


    /// <summary>
    /// Unknown scan types map to an empty string, so the label then ends at the origin separator or
    /// tray marker.
    /// </summary>
    private static string FormatScanType(ScanType scanType) => scanType switch
    {
        ScanType.Full => "Full",
        ScanType.Quick => "Quick",
        ScanType.SelectedFiles => "SelectedFiles",
        ScanType.ExternalDevice => "ExternalDevice",
        ScanType.RealtimeProtection => "Realtime",
        _ => string.Empty
    };

    /// <summary>
    /// SelectedFiles appears as "Custom" in scheduled-scan labels, while FormatScanType names it
    /// "SelectedFiles". ExternalDevice and realtime scans map to an empty string here.
    /// </summary>
    private static string GetScheduledScanTypeLabel(ScanType type) => type switch
    {
        ScanType.Full => "Full",
        ScanType.Quick => "Quick",
        ScanType.SelectedFiles => "Custom",
        _ => string.Empty
    };

    private static string GetScheduledScanStatusLabel(bool isEnabled) => isEnabled ? "On" : "Off";
}

/// <summary>
/// RealtimeProtectionOnAnalytics reads RealtimeOnReportInterval as the period of its repeating
/// realtime-on report.
/// </summary>
public class AntivirusAnalyticsOptions
{
    public TimeSpan WebcamProtectionOnReportInterval { get; set; }
    public TimeSpan RealtimeOnReportInterval { get; set; }
    public TimeSpan UnremovableThreatReportInterval { get; set; }
    public TimeSpan ThreatDetailsInactivityGap { get; set; }
}
