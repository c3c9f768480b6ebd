/*
 * Action name constants for analytics events about scheduled antivirus scans, grouped in a nested
 * static class.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public class ScheduledScanEvents
    {
        public static class Actions
        {
            public const string ScheduledScan = "ScheduledScan";
            public const string ScheduledScansOff = "ScheduledScansOff";
        }
    }
}
