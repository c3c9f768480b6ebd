/*
 * Label strings for authentication failure outcomes, each equal to its constant's name through
 * nameof.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class AuthenticationEvents
{
    public static class Labels
    {
        public const string UserNotFound = nameof(UserNotFound);
        public const string UnreachableApi = nameof(UnreachableApi);
        public const string IncorrectCredentials = nameof(IncorrectCredentials);
    }
}
