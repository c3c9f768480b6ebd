/*
 * Code-behind for a user control whose constructor does nothing beyond creating the instance.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;

namespace Calvelix.Notifications.HomeNotifications.Views
{
    public partial class NotificationsHeaderView : UserControl
    {
        public NotificationsHeaderView()
        {
        }
    }
}
