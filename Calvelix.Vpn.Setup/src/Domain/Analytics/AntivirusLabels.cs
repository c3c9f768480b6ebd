/*
 * String labels for antivirus scan events, grouped by what triggered the scan, what kind of scan
 * ran, and which type a scheduled scan uses.
 */
namespace Calvelix.Domain.Analytics
{
    public static class AntivirusLabels
    {
        public static class ScanTriggerLabels
        {
            public const string Scheduled = "Scheduled";
            public const string Manual = "Manual";
        }

        public static class ScanTypeLabels
        {
            public const string Full = "Full";
            public const string Quick = "Quick";
            public const string SelectedFiles = "SelectedFiles";
            public const string Realtime = "Realtime";
        }

        /// <summary>
        /// Full and Quick repeat the general scan-type strings, so both groups produce identical
        /// labels for those values.
        /// </summary>
        public static class ScheduledScanTypeLabels
        {
            public const string Full = "Full";
            public const string Quick = "Quick";
            public const string Custom = "Custom";
        }
    }
}
