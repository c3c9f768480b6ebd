/*
 * Holds string constants for antivirus scan event names and two exclusion labels. Each is produced
 * by nameof, so the string matches the identifier exactly.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class AntivirusScanStateEvents
    {
        public static class Events
        {
            public const string UnremovableMalware = nameof(UnremovableMalware);
            public const string AntivirusScan = nameof(AntivirusScan);
            public const string AntivirusExcludeItem = nameof(AntivirusExcludeItem);
            public const string AntivirusScanFinishedLength = nameof(AntivirusScanFinishedLength);
            public const string AntivirusScanFinishedFiles = nameof(AntivirusScanFinishedFiles);
            public const string AntivirusScanFinished = nameof(AntivirusScanFinished);
            public const string AntivirusScanCancelled = nameof(AntivirusScanCancelled);
        }

        public static class Labels
        {
            /// <summary>
            /// This has the same value, "ExcludeFiles", as QuarantineEvents.Labels.ExcludeFiles, so
            /// the two constants cannot be told apart by value alone.
            /// </summary>
            public const string ExcludeFiles = nameof(ExcludeFiles);
            public const string ExcludeFolders = nameof(ExcludeFolders);
        }
    }
}
