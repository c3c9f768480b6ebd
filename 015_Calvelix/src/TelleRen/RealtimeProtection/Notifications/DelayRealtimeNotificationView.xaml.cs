using System.Windows;
using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;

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
}
