/*
 * Immutable event record naming a notification category and its new enabled flag; both must be set
 * when created.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.CustomNotifications.Events;

public record NotificationCategoryStateChanged
{
    public required NotificationCategoryType CategoryType { get; init; }
    public required bool IsEnabled { get; init; }
}
