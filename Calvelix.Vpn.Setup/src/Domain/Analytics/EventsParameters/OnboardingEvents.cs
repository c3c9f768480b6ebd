/*
 * Action and label strings for onboarding analytics. They cover the survey and its three answers,
 * the protected and location-list steps of each path, and the navigation buttons.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class OnboardingEvents
    {
        public static class Actions
        {
            public const string OnboardingSurvey = "OnboardingSurvey";

            /// <summary>
            /// Survey answer values. Security and Access also begin the names of the step actions
            /// below.
            /// </summary>
            public const string Security = "Security";
            public const string Access = "Access";
            public const string NotSure = "NotSure";

            public const string SecurityOnboardingProtected = "SecurityOnboardingProtected";
            public const string SecurityOnboardingLocationList = "SecurityOnboardingLocationList";
            public const string AccessOnboardingProtected = "AccessOnboardingProtected";
        }

        public static class Labels
        {
            public const string Close = "Close";
            public const string Next = "Next";
            public const string Finish = "Finish";
            public const string AutoConnectToggleOn = "AutoConnectToggleOn";
        }
    }
}
