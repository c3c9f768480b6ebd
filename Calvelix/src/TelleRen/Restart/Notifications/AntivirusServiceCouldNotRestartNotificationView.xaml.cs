using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.Restart.Notifications;

[SuppressMessage("Performance", "CA1812: Non-instantiated type", Justification = "Setup.")]
public partial class AntivirusServiceCouldNotRestartNotificationView: CustomNotificationBase
{
    public AntivirusServiceCouldNotRestartNotificationView()
    {
        // Loads the paired XAML; named elements are null until this runs.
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
