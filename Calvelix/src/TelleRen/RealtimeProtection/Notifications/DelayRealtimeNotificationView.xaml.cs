using System.Windows;
using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;
using Calvelix.Domain.Antivirus;

namespace TelleRen.RealtimeProtection.Notifications;

/// <summary>
/// Interaction logic for DelayRealtimeNotificationView.xaml
/// </summary>
public partial class DelayRealtimeNotificationView : CustomNotificationBase
{
    public DelayRealtimeNotificationView()
    {
        // Loads the XAML layout; named elements from the markup stay null until this runs.
        InitializeComponent();
    }

    /// <summary>
    /// Each option button carries its PauseOptions value in Tag: DelayRealtimeProtection takes a
    /// parameter, which the naming conventions cannot pass.
    /// </summary>
    private async void OnDelayClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is DelayRealtimeNotificationViewModel viewModel)
        {
            await viewModel.DelayRealtimeProtection((PauseOptions)((FrameworkElement)sender).Tag);
        }
    }
}
