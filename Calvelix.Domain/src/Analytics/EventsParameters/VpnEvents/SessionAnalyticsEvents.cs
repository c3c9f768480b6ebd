/*
 * Holds complete event names for session analytics. Each is prefixed with Vpn_SessionAnalytics_
 * instead of being split into an action and a label.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class SessionAnalyticsEvents
{
    public static class Events
    {
        public const string FailedToAddSessionObject = "Vpn_SessionAnalytics_FailedToAddSessionObject";
        public const string FailedToDeleteInvalidSessionObject = "Vpn_SessionAnalytics_FailedToDeleteInvalidSessionObject";
        /// <summary>
        /// The member is named MoreThan30Objects but its string reads MoreThan30SessionObjects, so
        /// search by the string when tracing a reported event.
        /// </summary>
        public const string MoreThan30Objects = "Vpn_SessionAnalytics_MoreThan30SessionObjects";
        public const string DeletedInvalidSessionObject = "Vpn_SessionAnalytics_DeletedInvalidSessionObject";
    }
}
