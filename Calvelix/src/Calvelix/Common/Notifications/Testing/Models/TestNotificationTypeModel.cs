/*
 * Pairs a NotificationType with its title, both required at creation.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.Testing.Models;

public class TestNotificationTypeModel
{
    public required NotificationType Type { get; init; }
    public required string Title { get; init; }
}
