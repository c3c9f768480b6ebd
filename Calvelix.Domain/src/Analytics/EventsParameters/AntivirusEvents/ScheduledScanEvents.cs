/*
 * Analytics action names for scheduled scans, one of them for turning them off.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public class ScheduledScanEvents
{
    public static class Actions
    {
        public const string ScheduledScan = "ScheduledScan";
        public const string ScheduledScansOff = "ScheduledScansOff";
    }
}
