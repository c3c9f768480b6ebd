using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.NetProtection.Notifications
{
    /// <summary>
    /// Interaction logic for AddWebsiteToExclusionsRequestedView.xaml
    /// </summary>
    public partial class AddWebsiteToExclusionsRequestedView : CustomNotificationBase
    {
        public AddWebsiteToExclusionsRequestedView()
        {
            // Loads the layout from the paired XAML; without it the notification shows nothing.
            InitializeComponent();
        }
    }
}
