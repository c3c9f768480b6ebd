/*
 * Onboarding action and label strings, each equal to its constant's name through nameof. The
 * values are PascalCase, unlike AnalyticCategories.Onboarding, whose value is lowercase
 * onboarding.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class OnboardingEvents
{
    public static class Actions
    {
        public const string OnboardingSurvey = nameof(OnboardingSurvey);
        public const string Security = nameof(Security);
        public const string Access = nameof(Access);
        public const string NotSure = nameof(NotSure);
        public const string SecurityOnboardingProtected = nameof(SecurityOnboardingProtected);
        public const string SecurityOnboardingLocationList = nameof(SecurityOnboardingLocationList);
        public const string AccessOnboardingProtected = nameof(AccessOnboardingProtected);
    }

    public static class Labels
    {
        public const string Close = nameof(Close);
        public const string Next = nameof(Next);
        public const string Finish = nameof(Finish);
        public const string AutoConnectToggleOn = nameof(AutoConnectToggleOn);
    }
}
