/*
 * Keeps every banner it holds active at the same time.
 */
using Caliburn.Micro;

namespace Calvelix.Common.Notifications.BannerNotifications.ViewModels
{
    public class BannerNotificationsViewModel : Conductor<BannerNotificationViewModel>.Collection.AllActive
    {
    }
}
