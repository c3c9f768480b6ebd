using System.Windows.Controls;

namespace Calvelix.ToastNotifications.Views
{
    /// <summary>
    /// Interaction logic for TextNotificationView.xaml
    /// </summary>
    public partial class TextNotificationView : UserControl
    {
        public TextNotificationView()
        {
            InitializeComponent();
        }
    }
}
