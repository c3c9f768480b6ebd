/*
 * Declares in-app notification handling: refreshing, reading the cached list and marking one
 * message as read by id. It also has an event carrying the changed list.
 */
using Calvelix.Domain.NotificationCenter.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.NotificationCenter
{
    public interface INotificationCenterService
    {
        event EventHandler<List<InAppNotification>> NotificationsChanged;
        Task RefreshNotifications();
        Task<List<InAppNotification>> GetCachedNotifications();
        Task SaveNotificationAsRead(string messageId);
    }
}
