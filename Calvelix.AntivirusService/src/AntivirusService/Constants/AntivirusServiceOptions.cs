/*
 * Holds configuration key names: Sections names groups of options and Options names single
 * settings. Most constants use nameof, so each value equals its identifier, and renaming one
 * changes the key that is looked up.
 */
namespace Calvelix.AntivirusService.Constants
{
    public static class AntivirusServiceOptions
    {
        /// <summary>
        /// Group names, each equal to its own identifier; for example, the value of UpdateOptions
        /// is "UpdateOptions".
        /// </summary>
        public static class Sections
        {
            public const string WebcamProtectionOptions = nameof(WebcamProtectionOptions);
            public const string ScheduledScanOptions = nameof(ScheduledScanOptions);
            public const string UpdateOptions = nameof(UpdateOptions);
            public const string AntivirusLicenseOptions = nameof(AntivirusLicenseOptions);
        }

        public static class Options
        {
            /// <summary>
            /// The key is the text "FileExclusionsForDebug", so configuration must use exactly that
            /// spelling.
            /// </summary>
            public const string FileExclusionsForDebug = nameof(FileExclusionsForDebug);

            public const string ManualScanApcRiskLevel = nameof(ManualScanApcRiskLevel);
            public const string ScanLoggingLevel = nameof(ScanLoggingLevel);
            public const string StartTimeout = nameof(StartTimeout);

            /// <summary>
            /// This is a literal rather than nameof, so the key keeps its prefixed form whatever
            /// the constant is called.
            /// </summary>
            public const string MinimumDelayBetweenSteps = "Scans_minimumDelayBetweenSteps";

            public const string ConnectionTimeoutInMilliseconds = nameof(ConnectionTimeoutInMilliseconds);

            public const string SubscriptionCheckInterval = nameof(SubscriptionCheckInterval);
            public const string SubscriptionExpirationNotificationInterval = nameof(SubscriptionExpirationNotificationInterval);

            public const string UnremovableThreatReappearInterval = nameof(UnremovableThreatReappearInterval);

            /// <summary>
            /// Both quarantiner keys are literals with a shared prefix: renaming the constants
            /// leaves the keys unchanged, but editing the text changes them.
            /// </summary>
            public const string RetryCount = "Quarantiner_retryCount";
            public const string RetryInterval = "Quarantiner_retryInterval";

            public const string SmallFileLimitInBytes = nameof(SmallFileLimitInBytes);

            public const string ThreatRetentionPeriod = nameof(ThreatRetentionPeriod);

            public const string QuarantineAutoDeleteCheckIntervalInHours = nameof(QuarantineAutoDeleteCheckIntervalInHours);

            public const string RealtimeProtectionApcRiskLevel = nameof(RealtimeProtectionApcRiskLevel);
            public const string RealtimeProtectionScanArchiveSizeLimitInBytes = nameof(RealtimeProtectionScanArchiveSizeLimitInBytes);

            public const string ReportRealtimeProtectionPerformance = nameof(ReportRealtimeProtectionPerformance);
            public const string RealtimeProtectionStatisticsReportInterval = nameof(RealtimeProtectionStatisticsReportInterval);
        }
    }
}
