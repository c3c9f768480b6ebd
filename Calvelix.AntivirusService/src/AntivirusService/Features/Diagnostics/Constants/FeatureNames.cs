/*
 * Display text constants for three features: realtime protection, web protection and a running
 * scan.
 */
namespace Calvelix.AntivirusService.Features.Diagnostics.Constants;

public static class FeatureNames
{
    public const string RealtimeProtection = "Realtime protection";
    public const string NetProtection = "Web protection";
    public const string ScanInProgress = "Scan in progress";
}
