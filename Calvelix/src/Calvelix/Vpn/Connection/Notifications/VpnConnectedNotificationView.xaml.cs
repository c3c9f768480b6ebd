/*
 * Code-behind for the connected notification view; it only loads its markup.
 */
using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.VPN.Connection.Notifications;

public partial class VpnConnectedNotificationView : CustomNotificationBase
{
    public VpnConnectedNotificationView()
    {
        InitializeComponent();
    }
}
