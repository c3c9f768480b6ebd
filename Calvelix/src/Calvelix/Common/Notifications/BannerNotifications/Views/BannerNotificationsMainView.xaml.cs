/*
 * WPF code-behind whose constructor only builds the control's content from its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Common.Notifications.BannerNotifications.Views
{
    /// <summary>
    /// Interaction logic for BannerNotificationsMainView.xaml
    /// </summary>
    public partial class BannerNotificationsMainView : UserControl
    {
        public BannerNotificationsMainView()
        {
            // Without this call, nothing declared in the markup appears.
            InitializeComponent();
        }
    }
}
