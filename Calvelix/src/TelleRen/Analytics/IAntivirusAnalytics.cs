/*
 * Records antivirus analytics events for turning protection on and off, pausing, manual and
 * scheduled scans, and quarantine views; most calls are synchronous, but the scheduled-scan toggle
 * returns a Task.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Domain.Antivirus;

namespace TelleRen.Analytics;

using ScanType = Calvelix.AntivirusService.Contracts.Scanning.Models.ScanType;

public interface IAntivirusAnalytics
{
    void TriggerOnEvent(bool isRealtimePaused, bool isCalledFromTray);
    void TriggerOffEvent(bool isCalledFromTray = false);
    void TriggerRealtimePauseEvent(PauseOptions pauseOption, bool isCalledFromTray);
    void TriggerRealtimeUnpauseEvent(bool isTriggeredByUser);
    /// <summary>
    /// ScanType here is the contracts scanning type, fixed by the alias above so the two imported
    /// namespaces cannot make it ambiguous.
    /// </summary>
    void TriggerManualScanEvent(ScanType scanType, bool isFromTray = false);
    void TriggerCustomScanCancelClickEvent();
    void TriggerViewQuarantineClickEvent();
    Task TriggerScheduledScanToggledEvent(ScanType scanType, bool isEnabled);
}
