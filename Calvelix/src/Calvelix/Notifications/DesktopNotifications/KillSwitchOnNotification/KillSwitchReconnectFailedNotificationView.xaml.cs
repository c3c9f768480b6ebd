/*
 * Code-behind for the WPF content control that displays the kill-switch reconnect-failed
 * notification; its constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Notifications.DesktopNotifications.KillSwitchOnNotification
{
    public partial class KillSwitchReconnectFailedNotificationView : ContentControl
    {
        public KillSwitchReconnectFailedNotificationView()
        {
            InitializeComponent();
        }
    }
}
