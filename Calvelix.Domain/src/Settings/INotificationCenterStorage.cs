/*
 * Declares persistence for in-app notifications, notification center settings and in-app event
 * metadata.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
	public interface INotificationCenterStorage
	{
		Task<List<InAppNotification>> GetInAppNotifications();
		Task SaveInAppNotification(InAppNotification notification);
		/// <summary>
		/// Notifications are deleted by a string id while events below use a Guid, so the two kinds
		/// of key are not interchangeable.
		/// </summary>
		Task DeleteInAppNotification(string id);
		Task<InAppNotification> GetInAppNotification(string messageId);
		Task<NotificationCenterSettings> GetNotificationCenterSettings();
		Task SaveNotificationCenterSettings(NotificationCenterSettings settings);

		/// <summary>
		/// Event metadata has no single-item getter, so callers read the full list.
		/// </summary>
		Task<List<InAppEventMetadata>> GetInAppEvents();
		Task SaveInAppEvent(InAppEventMetadata eventMetadata);
		Task DeleteInAppEvent(Guid id);
	}
}
