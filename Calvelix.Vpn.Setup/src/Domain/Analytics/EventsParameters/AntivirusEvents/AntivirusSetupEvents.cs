/*
 * Defines string constants for one antivirus installation action and four education-tip labels.
 * nameof makes each value the identifier itself.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class AntivirusSetupEvents
    {
        public static class Actions
        {
            /// <summary>
            /// The value "AntivirusInstallation" also appears as
            /// RealtimeProtectionEvents.Labels.AntivirusInstallation, there as a label rather than
            /// an action.
            /// </summary>
            public const string AntivirusInstallation = nameof(AntivirusInstallation);
        }

        public static class Labels
        {
            public const string EducationTipsVirusDatabase = nameof(EducationTipsVirusDatabase);
            public const string EducationTipsRealTimeProtection = nameof(EducationTipsRealTimeProtection);
            public const string EducationTipsScheduledScan = nameof(EducationTipsScheduledScan);
            public const string EducationTipsManualScan = nameof(EducationTipsManualScan);
        }
    }
}
