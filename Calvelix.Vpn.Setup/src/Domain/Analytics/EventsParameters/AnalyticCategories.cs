/*
 * Category strings that group analytics events by kind, such as VPN state, screen views, clicks,
 * settings changes and notifications.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class AnalyticCategories
    {
        /// <summary>
        /// Unlike the others, this value is lower-case and hyphenated, so it must be matched
        /// exactly as written.
        /// </summary>
        public const string NonInteractive = "non-interactive";
        public const string VpnState = "VpnState";
        public const string ScreenView = "ScreenView";
        public const string Dialog = "Dialog";
        public const string ButtonClick = "ButtonClick";
        public const string CheckBoxClick = "CheckBoxClick";
        public const string SettingsChange = "SettingsChange";
        public const string AntivirusScanState = "AntivirusScanState";
        public const string AppStatus = "AppStatus";
        public const string MouseHover = "MouseHover";
        public const string Notification = "Notification";
        public const string FeatureRating = "FeatureRating";
        public const string Logout = "Logout";
        public const string LocationsScreen = "LocationsScreen";
    }
}
