/*
 * Unlike most of these constant classes, the labels here are literal snake_case strings such as
 * "quick_connect", not nameof values.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents
{
    public static class ConnectionEvents
    {
        public static class Labels
        {
            public const string QuickConnect = "quick_connect";
            public const string AutoConnect = "auto_connect";
            public const string RecentLocation = "recent_location";
        }
    }
}
