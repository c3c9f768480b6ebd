/*
 * Stores per-type notification category state (enabled flag and close count) in user settings. For
 * any type with no stored entry, it falls back to the legacy status-notification setting. Get and
 * GetAll build missing categories in memory without saving them. Only IncreaseTimesClosed and
 * UpdateAndResetTimesClosed write, and a category reaches storage the first time one of them runs
 * for its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Notifications;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Notifications.Repositories
{
    public class NotificationCategoryRepository : INotificationCategoryRepository
    {
        private readonly IUserSettingsStorage _userSettingsStorage;

        private readonly ISettingsStorage _settingsStorage;

        private readonly AsyncLock _lock = new AsyncLock();

        public NotificationCategoryRepository(IUserSettingsStorage userSettingsStorage, ISettingsStorage settingsStorage)
        {
            _userSettingsStorage = userSettingsStorage;
            _settingsStorage = settingsStorage;
        }

        public async Task IncreaseTimesClosed(NotificationCategoryType categoryType)
        {
            // Read and write run inside the lock, so two closes happening at once each add one
            // instead of both saving the same count.
            using ((await _lock.LockAsync()))
            {
                NotificationCategory notificationCategory = await Get(categoryType);
                // The with expression makes a changed copy, so the stored object is replaced as a
                // whole. Example: TimesClosed 2 is saved as 3.
                notificationCategory = notificationCategory with
                {
                    TimesClosed = notificationCategory.TimesClosed + 1
                };
                await _userSettingsStorage.AddOrUpdateNotificationCategory(notificationCategory);
            }
        }

        public async Task UpdateAndResetTimesClosed(NotificationCategoryType categoryType, bool isEnabled)
        {
            using ((await _lock.LockAsync()))
            {
                NotificationCategory notificationCategory = await Get(categoryType);
                // Turning a category on or off always resets its close count to 0, whatever the
                // count was.
                notificationCategory = notificationCategory with
                {
                    IsEnabled = isEnabled,
                    TimesClosed = 0
                };
                await _userSettingsStorage.AddOrUpdateNotificationCategory(notificationCategory);
            }
        }

        public async Task<List<NotificationCategory>> GetAll()
        {
            using ((await _lock.LockAsync()))
            {
                List<NotificationCategory> list = await _userSettingsStorage.GetNotificationCategories();
                // Every enum value is expected to have a category.
                IEnumerable<NotificationCategoryType> enumerable = from NotificationCategoryType t in Enum.GetValues(typeof(NotificationCategoryType))
                    select t;
                // Appends each enum value that has no stored category, in enum order, after the
                // stored ones. Example: if storage holds one of three types, the other two are
                // added with IsEnabled taken from the legacy flag and TimesClosed 0. None of them
                // is saved here.
                foreach (NotificationCategoryType item in enumerable.Except(list.Select((NotificationCategory c) => c.Type)))
                {
                    List<NotificationCategory> list2 = list;
                    NotificationCategory item2 = await CreateCategoryFromLegacySettings(item);
                    list2.Add(item2);
                }
                return list;
            }
        }

        public async Task<NotificationCategory> Get(NotificationCategoryType categoryType)
        {
            // Takes no lock itself, because the locking methods above call it while they already
            // hold the lock.
            return await _userSettingsStorage.GetNotificationCategory(categoryType) ?? (await CreateCategoryFromLegacySettings(categoryType));
        }

        private async Task<NotificationCategory> CreateCategoryFromLegacySettings(NotificationCategoryType categoryType)
        {
            // Every category built here gets the same enabled value: the single legacy
            // status-notification setting.
            bool statusNotificationEnabled = await _settingsStorage.GetIsStatusNotificationsEnabledLegacy();
            return new NotificationCategory
            {
                Type = categoryType,
                IsEnabled = statusNotificationEnabled,
                TimesClosed = 0
            };
        }
    }
}
