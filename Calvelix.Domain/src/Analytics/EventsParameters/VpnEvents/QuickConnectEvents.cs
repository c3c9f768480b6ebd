/*
 * Holds the quick-connect "no results" error action, plus two labels: one for an unavailable
 * location and one for no internet.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class QuickConnectEvents
{
    public static class Actions
    {
        public const string ErrorQuickConnectNoResults = "ErrorQuickConnectNoResults";
    }

    public static class Labels
    {
        public const string QuickConnectLocationUnavailable = "QuickConnectLocationUnavailable";
        public const string NoInternet = "NoInternet";
    }
}
