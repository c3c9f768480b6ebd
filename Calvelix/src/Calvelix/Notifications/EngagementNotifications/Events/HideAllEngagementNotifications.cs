/*
 * Event with no data that asks for every engagement notification to close.
 */
namespace Calvelix.Notifications.EngagementNotifications.Events;

public record HideAllEngagementNotifications
{
}
