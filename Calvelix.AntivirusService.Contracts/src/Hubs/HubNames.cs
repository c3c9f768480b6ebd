/*
 * Hub names kept as string constants shared by server and client code.
 */
namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public static class HubNames
    {
        /// <summary>
        /// nameof makes each value equal to its own identifier, so SettingsHub holds the string
        /// "SettingsHub"; renaming a constant therefore changes the name both sides of a connection
        /// must agree on.
        /// </summary>
        public const string SettingsHub = nameof(SettingsHub);
        public const string EngineHub = nameof(EngineHub);
        public const string ExclusionHub = nameof(ExclusionHub);
        public const string RealtimeProtectionHub = nameof(RealtimeProtectionHub);
        public const string ScanHub = nameof(ScanHub);
        public const string ScheduledScanHub = nameof(ScheduledScanHub);
        public const string ThreatHub = nameof(ThreatHub);
        public const string TrustedAppHub = nameof(TrustedAppHub);
        public const string UpdateHub = nameof(UpdateHub);
        public const string WebcamProtectionHub = nameof(WebcamProtectionHub);
        public const string WscHub = nameof(WscHub);
        public const string MessageBridgeHub = nameof(MessageBridgeHub);
        public const string ProtectionStatusHub = nameof(ProtectionStatusHub);
    }
}
