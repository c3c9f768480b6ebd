using System.Windows.Controls;

namespace Calvelix.Notifications.DesktopNotifications.UnsecureNetworkNotification
{
    public partial class UnsecureNetworkNotificationView : ContentControl
    {
        /// <summary>
        /// Code-behind only loads the XAML.
        /// </summary>
        public UnsecureNetworkNotificationView()
        {
            InitializeComponent();
        }
    }
}
