/*
 * Code-behind for the kill-switch reconnected notification control; the constructor only loads its
 * XAML layout.
 */
using System.Windows.Controls;

namespace Calvelix.Notifications.DesktopNotifications.KillSwitchOnNotification
{
    public partial class KillSwitchReconnectedNotificationView : ContentControl
    {
        public KillSwitchReconnectedNotificationView()
        {
            InitializeComponent();
        }
    }
}
