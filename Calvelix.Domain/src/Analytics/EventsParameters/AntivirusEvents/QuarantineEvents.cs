/*
 * Action and label strings for quarantine and threat-handling analytics, each equal to its
 * constant's name through nameof, so renaming a constant changes the recorded value.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class QuarantineEvents
{
    public static class Actions
    {
        public const string AntivirusResolveThreats = nameof(AntivirusResolveThreats);
        public const string AntivirusRestoreAndExclude = nameof(AntivirusRestoreAndExclude);
        public const string ThreatType = nameof(ThreatType);
        public const string ScheduledScanDeleted = nameof(ScheduledScanDeleted);
    }

    public static class Labels
    {
        public const string ThreatsResolved = nameof(ThreatsResolved);
        /// <summary>
        /// Same value as AntivirusScanStateEvents.Labels.ExcludeFiles, but held as a separate
        /// constant.
        /// </summary>
        public const string ExcludeFiles = nameof(ExcludeFiles);
        public const string ThreatRestoreFailed = nameof(ThreatRestoreFailed);
        public const string ThreatDeletionFailed = nameof(ThreatDeletionFailed);
    }
}
