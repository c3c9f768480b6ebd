using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Common.Notifications.CustomNotifications.Mappers;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Notifications.Repositories;

namespace Calvelix.Common.Notifications.CustomNotifications.Providers;

/// <summary>
/// The user's notification choices per category, from the stored categories. Critical
/// notifications are always on and never offered to be turned off; another category is offered
/// to be turned off once it was dismissed the configured number of times.
/// </summary>
public class NotificationSettingsProvider : INotificationSettingsProvider
{
    private readonly INotificationCategoryRepository _notificationCategoryRepository;
    private readonly NotificationDisplayOptions _options;

    public NotificationSettingsProvider(INotificationCategoryRepository notificationCategoryRepository, NotificationDisplayOptions options)
    {
        _notificationCategoryRepository = notificationCategoryRepository;
        _options = options;
    }

    public async Task<Dictionary<NotificationCategoryType, bool>> GetAll()
    {
        var categories = await _notificationCategoryRepository.GetAll();
        return categories.ToDictionary(category => category.Type.ToExternal(), category => category.IsEnabled);
    }

    public async Task<bool> IsEnabled(NotificationCategoryType notificationCategory)
    {
        if (notificationCategory == NotificationCategoryType.Critical)
        {
            return true;
        }

        var category = await _notificationCategoryRepository.Get(notificationCategory.ToPersistence());
        return category.IsEnabled;
    }

    public async Task<bool> ShouldSuggestToTurnOff(NotificationCategoryType notificationCategory)
    {
        if (notificationCategory == NotificationCategoryType.Critical)
        {
            return false;
        }

        var category = await _notificationCategoryRepository.Get(notificationCategory.ToPersistence());
        return category.IsEnabled && category.TimesClosed >= _options.TimesClosedBeforeSuggestingToTurnOff;
    }
}
