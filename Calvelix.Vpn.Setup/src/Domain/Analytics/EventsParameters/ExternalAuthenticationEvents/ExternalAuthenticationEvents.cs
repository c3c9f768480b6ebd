/*
 * Gathers string constants for external-login analytics, split into actions, categories and
 * labels. nameof makes each value equal to its identifier.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.ExternalAuthenticationEvents
{
    public static class ExternalAuthenticationEvents
    {
        public static class Actions
        {
            public const string LoginWithExternalAuth = nameof(LoginWithExternalAuth);
            public const string LoginWithExternalAuthCreateNewAccount = nameof(LoginWithExternalAuthCreateNewAccount);
            public const string LoginWithExternalAuthSelectPlan = nameof(LoginWithExternalAuthSelectPlan);
            public const string LoginWithExternalAuthLinkAccounts = nameof(LoginWithExternalAuthLinkAccounts);
            public const string LoginWithExternalAuthBackToLogin = nameof(LoginWithExternalAuthBackToLogin);
        }

        /// <summary>
        /// Among the constant classes here, only this one adds a Category group, so a category
        /// value is available alongside the action and label values.
        /// </summary>
        public static class Category
        {
            public const string ButtonClick = nameof(ButtonClick);
            public const string Login = nameof(Login);
        }
        
        public static class Labels
        {
            /// <summary>
            /// Provider labels hold bare names as strings; for example, Google gives "Google".
            /// Renaming a constant would change the recorded value.
            /// </summary>
            public const string Google = nameof(Google);
            public const string Microsoft = nameof(Microsoft);
            public const string Apple = nameof(Apple);
            public const string UseAnotherLoginOption = nameof(UseAnotherLoginOption);
            public const string AlreadyHaveAnAccount = nameof(AlreadyHaveAnAccount);
            public const string CrossButton = nameof(CrossButton);
        }
    }
}
