/*
 * Pairs a dialog model and a notification model with their product type; all three are required,
 * init-only, and compared for record equality.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Dialogs.Models;

namespace Calvelix.Common.Notifications.Models;

public record UserNotificationModel
{
    public required DialogModel DialogModel { get; init; }

    public required NotificationModel NotificationModel { get; init; }

    public required ProductType ProductType { get; init; }
}
