/*
 * Analytics label constants, grouped under a nested Labels class.
 */
namespace TelleRen.Paywall.Analytics;

public static class AnalyticEventsLabels
{
    public static class Labels
    {
        public const string Antivirus = "Antivirus";
    }
}
