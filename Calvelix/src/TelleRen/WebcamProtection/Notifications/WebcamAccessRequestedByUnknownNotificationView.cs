using System.Windows;
using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.WebcamProtection.Notifications;

public partial class WebcamAccessRequestedByUnknownNotificationView : CustomNotificationBase
{
    public WebcamAccessRequestedByUnknownNotificationView()
    {
        // Builds this notification's content from its XAML; without it the pop-up shows nothing.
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
