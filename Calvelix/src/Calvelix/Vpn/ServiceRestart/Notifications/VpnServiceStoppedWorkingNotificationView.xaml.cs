/*
 * Code-behind for a XAML notification view; it holds no logic beyond building the view.
 */
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.Vpn.ServiceRestart.Notifications
{
    public partial class VpnServiceStoppedWorkingNotificationView
    {
        public VpnServiceStoppedWorkingNotificationView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
