/*
 * Event asking to hide the engagement notification whose view-model type is given.
 */
namespace Calvelix.Notifications.EngagementNotifications.Events;

public record HideEngagementNotification
{
    public required Type? NotificationType { get; init; }
}
