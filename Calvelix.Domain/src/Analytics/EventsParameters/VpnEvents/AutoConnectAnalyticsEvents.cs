/*
 * Holds the single label string reported when an auto-connect location is unavailable.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class AutoConnectAnalyticsEvents
{
    public static class Labels
    {
        public const string AutoConnectLocationUnavailable = "AutoConnectLocationUnavailable";
    }
}
