/*
 * A rule consulted asynchronously to decide whether a custom notification should appear.
 */
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace Calvelix.Common.Notifications.CustomNotifications.Rules;

public interface ICustomNotificationNotifierRule
{
    Task<bool> ShouldShow(CustomNotificationViewModel notificationViewModel);
}
