/*
 * Groups the analytics label strings for antivirus scans into nested classes for scan trigger,
 * scan type and scheduled scan type. Each value comes from nameof, so it equals the constant's own
 * name, and renaming a constant changes the string recorded.
 */
namespace Calvelix.Domain.Analytics;

public static class AntivirusLabels
{
    // Scan triggers
    public static class ScanTriggerLabels
    {
        public const string Scheduled = nameof(Scheduled);
        public const string Manual = nameof(Manual);
    }

    // Scan types
    public static class ScanTypeLabels
    {
        public const string Full = nameof(Full);
        public const string Quick = nameof(Quick);
        public const string SelectedFiles = nameof(SelectedFiles);
        public const string ExternalDevice = nameof(ExternalDevice);
        public const string Realtime = nameof(Realtime);
    }

    public static class ScheduledScanTypeLabels
    {
        /// <summary>
        /// Full and Quick carry the same strings as ScanTypeLabels.Full and Quick, but they are
        /// separate constants, so a change to one pair does not follow the other.
        /// </summary>
        public const string Full = nameof(Full);
        public const string Quick = nameof(Quick);
        public const string Custom = nameof(Custom);
    }
}
