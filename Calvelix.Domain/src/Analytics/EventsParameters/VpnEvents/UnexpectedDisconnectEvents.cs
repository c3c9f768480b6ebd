/*
 * Holds the single analytics action UnexpectedDisconnect, whose value equals its name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class UnexpectedDisconnectEvents
{
    public static class Actions
    {
        public const string UnexpectedDisconnect = nameof(UnexpectedDisconnect);
    }
}
