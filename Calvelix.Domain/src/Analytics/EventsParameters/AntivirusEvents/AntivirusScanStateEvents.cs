/*
 * Event and label strings for antivirus scan-state analytics, split into Events and Labels. Every
 * value comes from nameof and equals its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class AntivirusScanStateEvents
{
    public static class Events
    {
        public const string UnremovableMalware = nameof(UnremovableMalware);
        public const string AntivirusScan = nameof(AntivirusScan);
        public const string AntivirusExcludeItem = nameof(AntivirusExcludeItem);
        /// <summary>
        /// The Length and Files variants of AntivirusScanFinished are separate fixed strings, not
        /// suffixes built at run time.
        /// </summary>
        public const string AntivirusScanFinishedLength = nameof(AntivirusScanFinishedLength);
        public const string AntivirusScanFinishedFiles = nameof(AntivirusScanFinishedFiles);
        public const string AntivirusScanFinished = nameof(AntivirusScanFinished);
        public const string AntivirusScanCancelled = nameof(AntivirusScanCancelled);
        public const string AntivirusEngineConnectionFailed = nameof(AntivirusEngineConnectionFailed);
    }

    public static class Labels
    {
        public const string ExcludeFiles = nameof(ExcludeFiles);
        public const string ExcludeFolders = nameof(ExcludeFolders);
        public const string ScanStartFailed = nameof(ScanStartFailed);
    }
}
