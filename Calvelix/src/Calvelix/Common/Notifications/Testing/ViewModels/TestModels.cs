/*
 * Pairs a display title with a concrete notification type, a category, a notification type or a
 * product type; the required init properties make both values mandatory when an instance is
 * created.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Testing.Models;

namespace Calvelix.Common.Notifications.Testing.ViewModels;


public record TestConcreteNotificationTypeModel
{
    public required string Title { get; init; }

    public required ConcreteNotificationType Type { get; init; }
}

public record TestNotificationCategoryModel
{
    public required string Title { get; init; }

    public required NotificationCategoryType Type { get; init; }
}

/// <summary>
/// Unlike the others, this is a class rather than a record, so two instances holding equal values
/// still compare unequal.
/// </summary>
public class TestNotificationTypeModel
{
    public required NotificationType Type { get; init; }

    public required string Title { get; init; }
}

public record TestProductTypeModel
{
    public required ProductType Type { get; init; }

    public required string Title { get; init; }
}
