/*
 * Action names for notification events, each equal to its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class AnalyticActions
{
    public const string Notification = nameof(Notification);
    public const string Notifications = nameof(Notifications);
}
