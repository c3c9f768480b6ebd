using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Common.Notifications.CustomNotifications.Managers;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.Rules;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Application;

namespace Calvelix.Common.Notifications.CustomNotifications.Notifiers;

/// <summary>
/// Shows a tray notification when its category is turned on and no rule holds it back. A failed
/// show is tried again after the configured interval, up to the configured count.
/// </summary>
public class CustomNotificationNotifier : ICustomNotificationNotifier
{
    private readonly ICustomNotificationManager _notificationManager;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly INotificationSettingsProvider _notificationSettingsProvider;
    private readonly IEnumerable<ICustomNotificationNotifierRule> _rules;
    private readonly NotificationDisplayOptions _options;

    public CustomNotificationNotifier(
        ICustomNotificationManager notificationManager,
        IViewModelProvider viewModelProvider,
        INotificationSettingsProvider notificationSettingsProvider,
        IEnumerable<ICustomNotificationNotifierRule> rules,
        NotificationDisplayOptions options)
    {
        _notificationManager = notificationManager;
        _viewModelProvider = viewModelProvider;
        _notificationSettingsProvider = notificationSettingsProvider;
        _rules = rules;
        _options = options;
    }

    /// <summary>
    /// A bare model is shown through the generic view model, which takes its texts, category and
    /// actions from that model.
    /// </summary>
    public Task Show(NotificationModel model) =>
        Show(_viewModelProvider.GetForView<GenericCustomNotificationViewModel>(model));

    public Task Show<TNotification>(params object[] parameters) where TNotification : CustomNotificationViewModel =>
        Show(_viewModelProvider.GetForView<TNotification>(parameters));

    public async Task Show<TNotification>(TNotification notification) where TNotification : CustomNotificationViewModel
    {
        // The category switch is checked before any rule, so rules never see a notification of a
        // turned-off category. Critical always passes this check.
        if (!await _notificationSettingsProvider.IsEnabled(notification.CategoryType))
        {
            return;
        }

        // Rules run in registration order and the first one that returns false stops the rest.
        // With no rules registered, the notification is shown.
        foreach (var rule in _rules)
        {
            if (!await rule.ShouldShow(notification))
            {
                return;
            }
        }

        // The count starts at zero, so a notification is shown at most RetryCount + 1 times. With
        // a count of 2 there are up to three attempts and two waits. A count of zero or below
        // gives a single attempt.
        for (var attempt = 0; ; attempt++)
        {
            var result = await _notificationManager.ShowNotification(notification);
            if (result.IsSuccess || attempt >= _options.NotificationShowRetryCount)
            {
                return;
            }

            // Only runs after a failed attempt that still has retries left, so there is no wait
            // after the last failure.
            await Task.Delay(_options.NotificationShowRetryInterval);
        }
    }
}
