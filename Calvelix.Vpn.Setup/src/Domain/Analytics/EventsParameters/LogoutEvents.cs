/*
 * Action strings that give the reason for a logout: the user chose it, a token refresh failed, or
 * fetching the token from the database failed.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class LogoutEvents
    {
        public static class Actions
        {
            public const string UserIntent = "UserIntent";
            public const string TokenRefreshFail = "TokenRefreshFail";
            public const string FetchTokenFromDatabaseError = "FetchTokenFromDatabaseError";
        }
    }
}
