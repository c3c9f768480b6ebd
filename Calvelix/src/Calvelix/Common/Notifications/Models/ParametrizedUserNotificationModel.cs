/*
 * Carries untyped argument arrays for a dialog and a notification, tagged with their product and
 * notification category.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.Models;

public record ParametrizedUserNotificationModel
{
    /// <summary>
    /// Init-only, but the elements of the array can still be changed after the record is built.
    /// </summary>
    public required object[] DialogParameters { get; init; }

    public required object[] NotificationParameters { get; init; }

    public required ProductType ProductType { get; init; }

    public required NotificationCategoryType NotificationCategoryType { get; init; }
}
