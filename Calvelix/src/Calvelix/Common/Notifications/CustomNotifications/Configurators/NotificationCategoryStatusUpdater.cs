/*
 * Turns a notification category on or off, but only for a logged-in user who has access to the
 * product behind that category. When both checks pass, the change is logged, written to the
 * repository in its persistence form, and then announced as a NotificationCategoryStateChanged
 * event. When either check fails, the call returns quietly with nothing logged, stored or
 * published.
 */
using Caliburn.Micro;
using Calvelix.Common.Mappers;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Mappers;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Infrastructure.Notifications.Repositories;

namespace Calvelix.Common.Notifications.CustomNotifications.Configurators
{
    public class NotificationCategoryStatusUpdater : INotificationCategoryStatusUpdater
    {
        public NotificationCategoryStatusUpdater(INotificationCategoryRepository notificationsSettingsRepository,
            IUserManager userManager, IFeatureAvailabilityProvider featureAvailabilityProvider,
            IEventAggregator eventAggregator)
        {
            _notificationsSettingsRepository = notificationsSettingsRepository;
            _userManager = userManager;
            _featureAvailabilityProvider = featureAvailabilityProvider;
            _eventAggregator = eventAggregator;
        }

        public async Task UpdateAndResetTimesClosed(NotificationCategoryType categoryType, bool isEnabled)
        {
            // Rejected updates give the caller no signal. The stored state simply stays as it was.
            if (!await CanUpdateCategory(categoryType))
            {
                return;
            }

            var onOff = isEnabled ? "ON" : "OFF";
            _logger.Info($"Notification category {categoryType} is set to {onOff}");

            await _notificationsSettingsRepository.UpdateAndResetTimesClosed(categoryType.ToPersistence(), isEnabled);

            // Publishing happens only after the repository write completes. Handlers run on the
            // calling thread and are awaited, so the caller waits for them to finish.
            await _eventAggregator.PublishOnCurrentThreadAsync(new NotificationCategoryStateChanged
            {
                CategoryType = categoryType,
                IsEnabled = isEnabled
            });
        }

        private async Task<bool> CanUpdateCategory(NotificationCategoryType categoryType)
        {
            // The login check comes first, so the feature lookup is skipped when no user is logged
            // in.
            if (!_userManager.IsUserLoggedIn())
            {
                return false;
            }

            // The category is mapped to its product, and then to the feature that must be
            // available for that product.
            var requiredProduct = categoryType.ToProduct().ToAvailableFeature();
            return await _featureAvailabilityProvider.IsFeatureAvailable(requiredProduct);
        }

        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly INotificationCategoryRepository _notificationsSettingsRepository;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserManager _userManager;
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    }
}
