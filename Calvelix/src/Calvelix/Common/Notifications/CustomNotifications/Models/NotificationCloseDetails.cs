/*
 * Records how a notification closed; IsDismissed defaults to false.
 */
namespace Calvelix.Common.Notifications.CustomNotifications.Models
{
    public record NotificationCloseDetails
    {
        public bool IsDismissed { get; init; } = false;
    }
}
