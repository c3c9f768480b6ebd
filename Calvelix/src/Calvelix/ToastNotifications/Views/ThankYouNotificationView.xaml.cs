using System.Windows.Controls;

namespace Calvelix.ToastNotifications.Views
{
    /// <summary>
    /// Interaction logic for ThankYouNotificationView.xaml
    /// </summary>
    public partial class ThankYouNotificationView : UserControl
    {
        public ThankYouNotificationView()
        {
            InitializeComponent();
        }
    }
}
