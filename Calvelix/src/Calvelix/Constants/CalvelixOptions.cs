/*
 * Holds the string keys used to look up configuration values. Options holds keys for single
 * values, and Sections holds names of grouped settings blocks. Because these are const, their
 * values are compiled into any assembly that references them, so a changed value only reaches
 * callers in other assemblies once those are rebuilt.
 */
namespace Calvelix.Constants;

public static class CalvelixOptions
{
    /// <summary>
    /// Several of these keys name intervals or delays whose units are not stated here; only
    /// TimeToNotifyAfterSetupInHours carries its unit in the key.
    /// </summary>
    public static class Options
    {
        public const string TimeToNotifyAfterSetupInHours = "timeToNotifyAfterSetupInHours";
        public const string MonthDayYearDateFormat = "monthDayYearDateFormat";
        public const string HourMinutesSecondsTimeFormat = "hourMinutesSecondsTimeFormat";
        public const string AntivirusSurveyRefreshInterval = "antivirusSurveyRefreshInterval";
        public const string FeatureCheckInterval = "featureCheckInterval";
        public const string FeedbackCheckInterval = "feedbackCheckInterval";
        public const string FeatureTurnOffFeedbackInterval = "featureTurnOffFeedbackInterval";
        public const string FeedbackElapseUpdateInterval = "feedbackElapseUpdateInterval";
        public const string VpnOnAnalyticsInterval = "vpnOnAnalyticsInterval";
        public const string ReminderCheckInterval = "reminderCheckInterval";
        public const string WebcamProtectionOnboardingInitialDelay = "webcamProtectionOnboardingInitialDelay";
    }

    /// <summary>
    /// Section names are camelCase strings, except SdnOptions.
    /// </summary>
    public static class Sections
    {
        public const string RefreshTokenSettings = "refreshTokenSettings";
        /// <summary>
        /// nameof yields "SdnOptions", so this key is PascalCase, unlike its siblings, and renaming
        /// the constant changes the key.
        /// </summary>
        public const string SdnOptions = nameof(SdnOptions);
        public const string NotificationCenterOptions = "notificationCenterOptions";
        public const string AppOptions = "appOptions";
        public const string NetworkOptions = "networkOptions";
        public const string AntivirusAnalyticsOptions = "antivirusAnalyticsOptions";
        public const string ScanResultReportingOptions = "scanResultReportingOptions";
        public const string AlternativeId = "alternativeId";
        public const string ConnectionRatingOptions = "connectionRatingOptions";
        public const string SubscriptionOptions = "subscriptionOptions";
        public const string BrowserOptions = "browserOptions";
        public const string RestrictedModeOptions = "restrictedModeOptions";
    }
}
