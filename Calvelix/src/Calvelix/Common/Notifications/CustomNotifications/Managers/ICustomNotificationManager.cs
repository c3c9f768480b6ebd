/*
 * Gives the custom notification currently shown, or null when none is, and shows new ones with a
 * Result that reports failure.
 */
using FluentResults;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace Calvelix.Common.Notifications.CustomNotifications.Managers;

public interface ICustomNotificationManager
{
    CustomNotificationViewModel? GetCurrentNotification();
    Task<Result> ShowNotification(CustomNotificationViewModel model);
}
