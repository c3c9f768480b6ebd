using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.NetProtection.Notifications
{
    /// <summary>
    /// Interaction logic for DelayWebProtectionNotificationView.xaml
    /// </summary>
    public partial class DelayWebProtectionNotificationView : CustomNotificationBase
    {
        public DelayWebProtectionNotificationView()
        {
            // Builds the controls declared in XAML; code that uses them must come after.
            InitializeComponent();
        }
    }
}
