using System.Windows;
using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.WebcamProtection.Notifications;

public partial class WebcamAccessRequestedNotificationView : CustomNotificationBase
{
    public WebcamAccessRequestedNotificationView()
    {
        // Loads the paired XAML markup; skipping it leaves the notification empty.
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
