using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.Vpn.Connection.Notifications;

public partial class VpnConnectionErrorNotificationView : CustomNotificationBase
{
    /// <summary>
    /// Loads the XAML: the error notice and its actions.
    /// </summary>
    public VpnConnectionErrorNotificationView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each button carries one of the view model's actions (a Func&lt;Task&gt;) in Tag, which the
    /// naming conventions cannot call.
    /// </summary>
    private async void OnActionClick(object sender, RoutedEventArgs e)
    {
        if (((FrameworkElement)sender).Tag is Func<Task> action)
        {
            await action();
        }
    }
}
