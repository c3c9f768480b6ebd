/*
 * Action strings for logout causes, from user intent to token refresh or database fetch errors;
 * each equals its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class LogoutEvents
{
    public static class Actions
    {
        public const string UserIntent = nameof(UserIntent);
        public const string TokenRefreshFail = nameof(TokenRefreshFail);
        public const string FetchTokenFromDatabaseError = nameof(FetchTokenFromDatabaseError);
    }
}
