using System.Windows.Controls;

namespace Calvelix.Common.Notifications.CustomNotifications.Views;

/// <summary>
/// The base of the tray pop-up notification views: a view made from a custom notification view
/// model, which the notification manager shows from the tray icon.
/// </summary>
public class CustomNotificationBase : UserControl
{
}
