/*
 * Keeps cached in-app notifications, the logged-in and connected "event sent" flags, and failed
 * in-app events in INotificationCenterStorage. Every write except SaveFailedInAppEvent runs while
 * holding _lock. Reads call storage directly without taking it. Settings flags are changed by
 * reading the whole settings object, changing one field and saving it back, all under the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.NotificationCenter.Repository
{
    public class NotificationCenterRepository : INotificationCenterRepository
    {
        private readonly INotificationCenterStorage _storage;

        /// <summary>
        /// Shared by every locking write in this instance, so a batch save or delete and a settings
        /// update do not overlap one another.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        public NotificationCenterRepository(INotificationCenterStorage storage)
        {
            _storage = storage;
        }

        public async Task<List<InAppNotification>> GetNotifications()
        {
            return await _storage.GetInAppNotifications();
        }

        public async Task<InAppNotification> GetNotification(string messageId)
        {
            return await _storage.GetInAppNotification(messageId);
        }

        public async Task SaveNotifications(List<InAppNotification> notifications)
        {
            // The lock is held for the whole loop, so another locking write cannot run between
            // items of the batch.
            using (await _lock.LockAsync())
            {
                foreach (InAppNotification notification in notifications)
                {
                    await _storage.SaveInAppNotification(notification);
                }
            }
        }

        public async Task SaveNotification(InAppNotification notification)
        {
            using (await _lock.LockAsync())
            {
                await _storage.SaveInAppNotification(notification);
            }
        }

        /// <summary>
        /// Removes by MessageId only. Other fields of the passed items are not used.
        /// </summary>
        public async Task DeleteNotifications(List<InAppNotification> notifications)
        {
            using (await _lock.LockAsync())
            {
                foreach (InAppNotification notification in notifications)
                {
                    await _storage.DeleteInAppNotification(notification.MessageId);
                }
            }
        }

        public async Task<bool> GetIsLoggedInEventSent()
        {
            return (await _storage.GetNotificationCenterSettings()).IsLoggedInEventSent;
        }

        public async Task SaveIsLoggedInEventSent(bool isSent)
        {
            await SaveSettings(delegate(NotificationCenterSettings settings)
            {
                settings.IsLoggedInEventSent = isSent;
            });
        }

        public async Task<bool> GetIsConnectedEventSent()
        {
            return (await _storage.GetNotificationCenterSettings()).IsConnectedEventSent;
        }

        public async Task SaveIsConnectedEventSent(bool isSent)
        {
            await SaveSettings(delegate(NotificationCenterSettings settings)
            {
                settings.IsConnectedEventSent = isSent;
            });
        }

        public async Task<List<InAppEventMetadata>> GetFailedInAppEvents()
        {
            return await _storage.GetInAppEvents();
        }

        public async Task SaveFailedInAppEvent(InAppEventMetadata inAppEvent)
        {
            await _storage.SaveInAppEvent(inAppEvent);
        }

        /// <summary>
        /// Removes by Id, under the same lock as the notification writes.
        /// </summary>
        public async Task DeleteFailedInAppEvents(List<InAppEventMetadata> inAppEvents)
        {
            using (await _lock.LockAsync())
            {
                foreach (InAppEventMetadata inAppEvent in inAppEvents)
                {
                    await _storage.DeleteInAppEvent(inAppEvent.Id);
                }
            }
        }

        /// <summary>
        /// Read, change and save happen inside one lock hold. Without it, two flag updates running
        /// at once could each save a stale copy and overwrite the other's field.
        /// </summary>
        private async Task SaveSettings(Action<NotificationCenterSettings> saveAction)
        {
            using (await _lock.LockAsync())
            {
                NotificationCenterSettings notificationCenterSettings = await _storage.GetNotificationCenterSettings();
                saveAction(notificationCenterSettings);
                await _storage.SaveNotificationCenterSettings(notificationCenterSettings);
            }
        }
    }
}
