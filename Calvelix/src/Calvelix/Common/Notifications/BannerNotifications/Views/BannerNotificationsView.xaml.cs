using System.Windows.Controls;

namespace Calvelix.Common.Notifications.BannerNotifications.Views
{
    /// <summary>
    /// Interaction logic for BannerNotificationsView.xaml
    /// </summary>
    public partial class BannerNotificationsView : UserControl
    {
        public BannerNotificationsView()
        {
            // Loads the XAML: the section's banners.
            InitializeComponent();
        }
    }
}
