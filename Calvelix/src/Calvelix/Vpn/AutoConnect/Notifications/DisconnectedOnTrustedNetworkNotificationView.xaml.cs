/*
 * Code-behind for a custom notification view whose constructor only loads its XAML-defined
 * content.
 */
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.VPN.AutoConnect.Notifications
{
    public partial class DisconnectedOnTrustedNetworkNotificationView : CustomNotificationBase
    {
        public DisconnectedOnTrustedNetworkNotificationView()
        {
            // Builds the controls declared in the paired XAML; without this call the view has no
            // content.
            InitializeComponent();
        }
    }
}
