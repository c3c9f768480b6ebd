/*
 * Holds twenty hub names as string constants, each built with nameof so its value equals its own
 * identifier; for example, SetupHub holds the text SetupHub.
 */
namespace Calvelix.AntivirusService.Contracts.Shared;

public static class HubNames {
    /// <summary>
    /// Renaming a constant also changes its string value. Because const values are copied into
    /// referencing assemblies at compile time, those assemblies must be rebuilt before they see a
    /// new value.
    /// </summary>
    public const string SetupHub = nameof(SetupHub);
    public const string SettingsHub = nameof(SettingsHub);
    public const string ExclusionHub = nameof(ExclusionHub);
    public const string RealtimeProtectionHub = nameof(RealtimeProtectionHub);
    public const string ScanHub = nameof(ScanHub);
    public const string ScheduledScanHub = nameof(ScheduledScanHub);
    public const string ThreatHub = nameof(ThreatHub);
    public const string TrustedAppHub = nameof(TrustedAppHub);
    public const string UpdateHub = nameof(UpdateHub);
    public const string WebcamProtectionHub = nameof(WebcamProtectionHub);
    public const string MessageBridgeHub = nameof(MessageBridgeHub);
    public const string ProtectionStatusHub = nameof(ProtectionStatusHub);
    public const string ProtectionStatisticsHub = nameof(ProtectionStatisticsHub);
    public const string FeatureHub = nameof(FeatureHub);
    public const string LocalizationHub = nameof(LocalizationHub);
    public const string NetProtectionHub = nameof(NetProtectionHub);
    public const string LicenseHub = nameof(LicenseHub);
    public const string ExternalDeviceHub = nameof(ExternalDeviceHub);
    public const string ProtectionHistoryHub = nameof(ProtectionHistoryHub);
    public const string DiagnosticsHub = nameof(DiagnosticsHub);
}
