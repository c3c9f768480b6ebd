using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.Scheduler.Notifications
{
    public partial class DelayScheduledScanNotificationView : CustomNotificationBase
    {
        public DelayScheduledScanNotificationView()
        {
            // Loads the XAML markup, whose root element must stay CustomNotificationBase.
            InitializeComponent();
        }
    }
}
