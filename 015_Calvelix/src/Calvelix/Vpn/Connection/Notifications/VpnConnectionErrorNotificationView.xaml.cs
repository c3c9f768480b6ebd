using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.Vpn.Connection.Notifications;

public partial class VpnConnectionErrorNotificationView : CustomNotificationBase
{
    /// <summary>
    /// Loads the XAML, which declares only this type and adds no content.
    /// </summary>
    public VpnConnectionErrorNotificationView()
    {
        InitializeComponent();
    }
}
