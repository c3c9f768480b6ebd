using System.Windows.Controls;

namespace Calvelix.Notifications.HomeNotifications.Views
{
    public partial class NotificationView : UserControl
    {
        /// <summary>
        /// The constructor does no work; the view locator loads the XAML.
        /// </summary>
        public NotificationView()
        {
        }
    }
}
