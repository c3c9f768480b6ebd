using System;

namespace Calvelix.Common.Notifications.BannerNotifications.Messages;

/// <summary>
/// Closes every shown banner of the given view model type.
/// </summary>
public record CloseBannerNotifications
{
    public required Type NotificationType { get; init; }
}
