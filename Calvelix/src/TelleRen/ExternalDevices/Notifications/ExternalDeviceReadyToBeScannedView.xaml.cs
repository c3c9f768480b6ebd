using System.Windows;
using TelleRen.ExternalDevices.Models;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.ExternalDevices.Notifications;

public partial class ExternalDeviceReadyToBeScannedView : CustomNotificationBase
{
    /// <summary>
    /// Loads the notification's paired XAML; named elements stay null without it.
    /// </summary>
    public ExternalDeviceReadyToBeScannedView() => InitializeComponent();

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
