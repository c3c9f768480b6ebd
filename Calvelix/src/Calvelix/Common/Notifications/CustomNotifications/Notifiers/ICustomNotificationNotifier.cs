/*
 * Shows custom notifications in three ways: from a plain model, from a view model type plus
 * parameters, or from an existing view model instance.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace Calvelix.Common.Notifications.CustomNotifications.Notifiers;

public interface ICustomNotificationNotifier
{
    Task Show(NotificationModel model);

    Task Show<TNotification>(params object[] parameters)
        where TNotification : CustomNotificationViewModel;

    Task Show<TNotification>(TNotification notification)
        where TNotification : CustomNotificationViewModel;
}
