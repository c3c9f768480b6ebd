/*
 * Builds the WPF element that displays a given custom notification view model.
 */
using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace Calvelix.Common.Notifications.CustomNotifications.Factories;

public interface INotificationViewFactory
{
    UIElement CreateView(CustomNotificationViewModel model);
}
