/*
 * Code-behind for the connecting notification view; it only loads its markup.
 */
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.VPN.Connection.Notifications;

public partial class VpnConnectingNotificationView : CustomNotificationBase
{
    public VpnConnectingNotificationView()
    {
        InitializeComponent();
    }
}
