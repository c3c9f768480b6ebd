using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.ToastNotifications.Views
{
    public partial class ToastNotificationsMainView : UserControl
    {
        public ToastNotificationsMainView()
        {
            InitializeComponent();
        }
    }
}
