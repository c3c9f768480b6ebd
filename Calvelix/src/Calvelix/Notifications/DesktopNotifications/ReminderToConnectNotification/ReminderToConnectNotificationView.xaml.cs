/*
 * Code-behind for the reminder-to-connect notification control; the constructor only loads its
 * XAML layout.
 */
using System.Windows.Controls;

namespace Calvelix.Notifications.DesktopNotifications.ReminderToConnectNotification
{
    public partial class ReminderToConnectNotificationView : ContentControl
    {
        public ReminderToConnectNotificationView()
        {
            InitializeComponent();
        }
    }
}
