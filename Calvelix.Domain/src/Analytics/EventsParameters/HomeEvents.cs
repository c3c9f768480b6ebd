/*
 * Home-screen action and label strings. Most values come from nameof and equal their constant
 * names, but HomeScreenRotatingIp and NoNet are literals whose values differ from their names.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class HomeEvents
{
    public static class Actions
    {
        public const string HomeScreenTrustedNetwork = nameof(HomeScreenTrustedNetwork);
        public const string HomeScreenYourRealLocation = nameof(HomeScreenYourRealLocation);
        public const string HomeScreenOnlineActivity = nameof(HomeScreenOnlineActivity);
        public const string HomeScreenYourIpAddress = nameof(HomeScreenYourIpAddress);
        /// <summary>
        /// The value ends in IP in capitals, not Ip.
        /// </summary>
        public const string HomeScreenRotatingIp = "HomeScreenRotatingIP";
        public const string HomeScreenKillSwitch = nameof(HomeScreenKillSwitch);
        public const string HomeScreenQuickConnect = nameof(HomeScreenQuickConnect);
        public const string ExpandablePanel = nameof(ExpandablePanel);
    }
    public static class Labels
    {
        public const string YourRealLocation = nameof(YourRealLocation);
        public const string OnlineActivity = nameof(OnlineActivity);
        public const string YourIpAddress = nameof(YourIpAddress);
        public const string ToggleIpRotator = nameof(ToggleIpRotator);
        public const string Show = nameof(Show);
        public const string Hide = nameof(Hide);
        /// <summary>
        /// Lowercase literal nonet, so renaming the constant does not change the value.
        /// </summary>
        public const string NoNet = "nonet";
    }
}
