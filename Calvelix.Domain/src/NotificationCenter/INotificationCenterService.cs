/*
 * Declares notification refresh, cached reads and marking a notification read by its message id.
 * NotificationsChanged hands its handlers a List<InAppNotification>.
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
