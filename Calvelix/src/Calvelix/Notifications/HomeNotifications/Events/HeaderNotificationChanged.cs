/*
 * Describes a header notification change: IsActive, NotificationType and NotificationDisplay must
 * be given in the object initializer and stay fixed, while the button action, message and flags
 * remain settable afterward.
 */
using Calvelix.Notifications.HomeNotifications.Types;
using System;

namespace Calvelix.Notifications.HomeNotifications.Events;

public record HeaderNotificationChanged()
{
    public required bool IsActive { get; init; }
    public required NotificationType NotificationType { get; init; }
    public required NotificationDisplay NotificationDisplay { get; init; }
    public Action? ButtonAction { get; set; }
    public string? CustomMessage { get; set; }
    public bool IsIconVisible { get; set; }

    public bool ShouldCloseAfterAction { get; set; }
}
