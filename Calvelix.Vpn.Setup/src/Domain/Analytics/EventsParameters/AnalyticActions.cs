/*
 * Action names for notification events, in singular and plural form.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class AnalyticActions
    {
        public const string Notification = "Notification";
        public const string Notifications = "Notifications";
    }
}
