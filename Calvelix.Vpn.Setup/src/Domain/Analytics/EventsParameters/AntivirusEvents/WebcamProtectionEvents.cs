/*
 * Defines string constants for webcam protection actions and the labels used with them. Each value
 * comes from nameof, so it equals the constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class WebcamProtectionEvents
    {
        public static class Actions
        {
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
            /// <summary>
            /// Add and AddToList are separate values, "Add" and "AddToList", so a caller has to
            /// pick the one it means.
            /// </summary>
            public const string Add = nameof(Add);
            public const string Remove = nameof(Remove);
            public const string Allow = nameof(Allow);
            public const string Deny = nameof(Deny);
            /// <summary>
            /// The single-letter label's value is the string "X" itself, since nameof yields the
            /// identifier.
            /// </summary>
            public const string X = nameof(X);
        }
    }
}
