/*
 * Action and label strings for home-screen analytics events. They cover the info panels, rotating
 * IP, the kill switch, quick connect, and an expandable panel that is shown or hidden.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class HomeEvents
    {
        public static class Actions
        {
            public const string HomeScreenTrustedNetwork = "HomeScreenTrustedNetwork";
            public const string HomeScreenYourRealLocation = "HomeScreenYourRealLocation";
            public const string HomeScreenOnlineActivity = "HomeScreenOnlineActivity";
            public const string HomeScreenYourIpAddress = "HomeScreenYourIpAddress";
            /// <summary>
            /// The value ends in upper-case IP while the constant name uses Ip, and only the value
            /// is sent.
            /// </summary>
            public const string HomeScreenRotatingIp = "HomeScreenRotatingIP";
            public const string HomeScreenKillSwitch = "HomeScreenKillSwitch";
            public const string HomeScreenQuickConnect = "HomeScreenQuickConnect";
            public const string ExpandablePanel = "ExpandablePanel";
        }

        public static class Labels
        {
            public const string YourRealLocation = "YourRealLocation";
            public const string OnlineActivity = "OnlineActivity";
            public const string YourIpAddress = "YourIpAddress";
            public const string ToggleIpRotator = "ToggleIpRotator";
            public const string Show = "Show";
            public const string Hide = "Hide";
            /// <summary>
            /// Lower-case, unlike every other label here.
            /// </summary>
            public const string NoNet = "nonet";
        }
    }
}
