/*
 * Kinds of custom notification: action, feedback, unnecessary action and process.
 */
namespace Calvelix.Common.Notifications.CustomNotifications.Models;

public enum NotificationType
{
    Action,
    Feedback,
    UnnecessaryAction,
    Process
}
