using System.Windows;
using System.Windows.Controls;

namespace Calvelix.ToastNotifications.Views
{
    /// <summary>
    /// Interaction logic for ToastNotificationsView.xaml
    /// </summary>
    public partial class ToastNotificationsView : UserControl
    {
        public ToastNotificationsView()
        {
            InitializeComponent();
        }
    }
}
