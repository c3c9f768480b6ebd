/*
 * One label string for a CleanWeb reconnect message, equal to its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class CleanWebAnalyticsEvents
{
    public static class Labels
    {
        public const string ReconnectMessage = nameof(ReconnectMessage);
    }
}
