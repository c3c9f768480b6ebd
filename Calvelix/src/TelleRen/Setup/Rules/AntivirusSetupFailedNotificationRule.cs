/*
 * Decides whether a setup-failure notification should be shown. A notification that is not a
 * generic one carrying a setup-failure context is always shown, and so is any failure during a
 * first install. A failed update is shown again only when the configured interval has passed since
 * the previous attempt, or when the failure reason has changed.
 */
using TelleRen.Setup.Models;
using TelleRen.Setup.Options;
using Calvelix.Common.Notifications.CustomNotifications.Rules;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using System.Threading.Tasks;

namespace TelleRen.Setup.Rules;

public class AntivirusSetupFailedNotificationRule : ICustomNotificationNotifierRule
{
    private readonly ITimeProvider _timeProvider;
    private readonly AntivirusSetupOptions _options;

    public AntivirusSetupFailedNotificationRule(ITimeProvider timeProvider, AntivirusSetupOptions options)
    {
        _timeProvider = timeProvider;
        _options = options;
    }

    public Task<bool> ShouldShow(CustomNotificationViewModel notificationViewModel)
    {
        // Notifications of other kinds pass through unchanged, since this rule only throttles
        // setup failures.
        if (notificationViewModel is not GenericCustomNotificationViewModel genericCustomNotificationViewModel ||
            genericCustomNotificationViewModel.NotificationContext is not AntivirusSetupFailedNotificationContext context)
        {
            return Task.FromResult(true);
        }

        if (!context.IsUpdate)
        {
            return Task.FromResult(true);
        }

        if (Time.IsIntervalPassed(_timeProvider, context.PreviousSetupDetails.When,
                _options.FailingUpdateNotificationInterval))
        {
            return Task.FromResult(true);
        }

        // Within the interval, a repeated failure with the same reason is suppressed, while a
        // different reason is still shown.
        return Task.FromResult(context.Reason != context.PreviousSetupDetails.Reason);
    }
}
