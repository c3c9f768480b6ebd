/*
 * Collects string constants for quarantine-related actions and labels. Because each is built with
 * nameof, renaming a constant also changes the string it carries.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class QuarantineEvents
    {
        public static class Actions
        {
            public const string AntivirusResolveThreats = nameof(AntivirusResolveThreats);
            public const string AntivirusRestoreAndExclude = nameof(AntivirusRestoreAndExclude);
            /// <summary>
            /// Unlike its neighbours, this value has no Antivirus prefix; it is simply
            /// "ThreatType".
            /// </summary>
            public const string ThreatType = nameof(ThreatType);
            public const string AntivirusThreatsInZip = nameof(AntivirusThreatsInZip);
            public const string ScheduledScanDeleted = nameof(ScheduledScanDeleted);
        }

        public static class Labels
        {
            public const string ThreatsResolved = nameof(ThreatsResolved);
            public const string ExcludeFiles = nameof(ExcludeFiles);
        }
    }
}
