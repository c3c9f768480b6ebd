/*
 * Immutable event record giving a closed notification's category and a dismissal flag; both
 * properties are required.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.CustomNotifications.Events;

public record NotificationClosed
{
    public required NotificationCategoryType CategoryType { get; init; }
    public required bool IsDismissed { get; init; }
}
