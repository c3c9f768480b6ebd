/*
 * Declares async persistence for the notification center. It covers in-app notifications addressed
 * by string id, a single settings object, and in-app event metadata addressed by Guid.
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
        /// Notifications are deleted by a string id, while events below are deleted by Guid, so the
        /// two keys are not interchangeable.
        /// </summary>
        Task DeleteInAppNotification(string id);
        Task<InAppNotification> GetInAppNotification(string messageId);
        Task<NotificationCenterSettings> GetNotificationCenterSettings();
        Task SaveNotificationCenterSettings(NotificationCenterSettings settings);
        Task<List<InAppEventMetadata>> GetInAppEvents();
        Task SaveInAppEvent(InAppEventMetadata eventMetadata);
        Task DeleteInAppEvent(Guid id);
    }
}
