/*
 * Holds the string values for webcam protection analytics events. Actions and Labels sit in
 * separate nested static classes, so an action name and a label name are chosen independently of
 * each other.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class WebcamProtectionEvents
{
    public static class Actions
    {
        /// <summary>
        /// Each constant is built with nameof, so its value equals its member name:
        /// WebcamProtectionOn holds "WebcamProtectionOn". Renaming a member therefore changes the
        /// string that gets reported.
        /// </summary>
        public const string WebcamProtection = nameof(WebcamProtection);
        public const string WebcamAccessDenied = nameof(WebcamAccessDenied);
        public const string WebcamAccessDeniedNotification = nameof(WebcamAccessDeniedNotification);
        public const string WebcamProtectionAddTrustedApp = nameof(WebcamProtectionAddTrustedApp);
        public const string WebcamProtectionOn = nameof(WebcamProtectionOn);
        public const string WebcamAppAccessRequestNotification = nameof(WebcamAppAccessRequestNotification);
    }
    
    public static class Labels
    {
        public const string ContinueBlocking = nameof(ContinueBlocking);
        public const string AddToList = nameof(AddToList);
        public const string Add = nameof(Add);
        public const string Remove = nameof(Remove);
        public const string Allow = nameof(Allow);
        public const string Deny = nameof(Deny);
        public const string X = nameof(X);
        /// <summary>
        /// The last four labels name failure cases for enabling or installing webcam protection,
        /// after the user-choice labels above them.
        /// </summary>
        public const string WebcamProtectionEnableFailed = nameof(WebcamProtectionEnableFailed);
        public const string WebcamProtectionUnsupportedArchitecture = nameof(WebcamProtectionUnsupportedArchitecture);
        public const string WebcamProtectionUnsupportedOsVersion = nameof(WebcamProtectionUnsupportedOsVersion);
        public const string WebcamProtectionInstallationFailed = nameof(WebcamProtectionInstallationFailed);
    }
}
