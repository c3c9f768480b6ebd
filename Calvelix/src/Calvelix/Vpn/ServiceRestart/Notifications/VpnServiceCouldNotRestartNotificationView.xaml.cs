/*
 * Code-behind for a XAML notification view; it holds no logic beyond building the view.
 */
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.Vpn.ServiceRestart.Notifications
{
    public partial class VpnServiceCouldNotRestartNotificationView
    {
        public VpnServiceCouldNotRestartNotificationView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
