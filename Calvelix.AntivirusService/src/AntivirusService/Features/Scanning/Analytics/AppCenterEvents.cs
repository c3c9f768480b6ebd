/*
 * Constant event-name strings for scan analytics, referenced by name instead of repeating the
 * literals.
 */
namespace Calvelix.AntivirusService.Features.Scanning.Analytics;

public static class AppCenterEvents
{
    public const string ManualScanFinished = "Av_ManualScan_FinishedWithError";
    public const string HangingScanDetected = "Av_Scan_HangingScanDetected";
    public const string ManualScanCancelled = "ManualScanCancelled";
}
