using System.Windows.Controls;

namespace Calvelix.Notifications.HomeNotifications.Views
{
    public partial class NotificationView : UserControl
    {
        /// <summary>
        /// The view declares no content, and the constructor does no work.
        /// </summary>
        public NotificationView()
        {
        }
    }
}
