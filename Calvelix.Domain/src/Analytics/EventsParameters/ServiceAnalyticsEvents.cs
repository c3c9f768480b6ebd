/*
 * One label string for a failed service restart, equal to its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class ServiceAnalyticsEvents
{
    public static class Labels
    {
        public const string RestartServicesFailed = nameof(RestartServicesFailed);
    }
}
