/*
 * Label strings for protocol change checks.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class ProtocolAnalyticsEvents
{
    public static class Labels
    {
        /// <summary>
        /// The CheckAndSaveVpnProtocol labels are literals with an underscore after the prefix, so
        /// each value differs from its constant's name; only OpenVpnDcoDriverError uses nameof.
        /// </summary>
        public const string CheckAndSaveVpnProtocolDisableWhitelisterForAppsAndRefresh = "CheckAndSaveVpnProtocol_DisableWhitelisterForAppsAndRefresh";
        public const string CheckAndSaveVpnProtocolChangeProtocol = "CheckAndSaveVpnProtocol_ChangeProtocol";
        public const string CheckAndSaveVpnProtocolDisableWhitelisterForApps = "CheckAndSaveVpnProtocol_DisableWhitelisterForApps";
        public const string CheckAndSaveVpnProtocolCanNotChangeProtocol = "CheckAndSaveVpnProtocol_CanNotChangeProtocol";
        public const string OpenVpnDcoDriverError = nameof(OpenVpnDcoDriverError);
    }
}
