using System;
using Calvelix.Routing.Models;

namespace Calvelix.Common.Notifications.BannerNotifications.Messages;

/// <summary>
/// Shows a banner of the given view model type, made with the given parameters, over the screens
/// of the given router.
/// </summary>
public record ShowBannerNotification
{
    public required RouterType RouterType { get; init; }
    public required Type NotificationType { get; init; }
    public required object[] Parameters { get; init; }
}
