/*
 * Groups the external-authentication analytics strings into Actions, Category and Labels. Every
 * value comes from nameof, so each string matches its member name exactly.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.ExternalAuthenticationEvents;

public static class ExternalAuthenticationEvents
{
    public static class Actions
    {
        /// <summary>
        /// All five actions share the LoginWithExternalAuth prefix and add a suffix for the step
        /// taken after the external login.
        /// </summary>
        public const string LoginWithExternalAuth = nameof(LoginWithExternalAuth);
        public const string LoginWithExternalAuthCreateNewAccount = nameof(LoginWithExternalAuthCreateNewAccount);
        public const string LoginWithExternalAuthSelectPlan = nameof(LoginWithExternalAuthSelectPlan);
        public const string LoginWithExternalAuthLinkAccounts = nameof(LoginWithExternalAuthLinkAccounts);
        public const string LoginWithExternalAuthBackToLogin = nameof(LoginWithExternalAuthBackToLogin);
    }

    public static class Category
    {
        public const string ButtonClick = nameof(ButtonClick);
        public const string Login = nameof(Login);
    }

    public static class Labels
    {
        /// <summary>
        /// Google, Microsoft and Apple are the external sign-in provider labels.
        /// </summary>
        public const string Google = nameof(Google);
        public const string Microsoft = nameof(Microsoft);
        public const string Apple = nameof(Apple);
        public const string UseAnotherLoginOption = nameof(UseAnotherLoginOption);
        public const string AlreadyHaveAnAccount = nameof(AlreadyHaveAnAccount);
        public const string CrossButton = nameof(CrossButton);
    }
}
