/*
 * Decides whether a notification may be shown. A type listed in the ignore set is held back only
 * when a notification of that same type is already current, and every other type is let through.
 */
using Calvelix.Common.Notifications.CustomNotifications.Managers;
using Calvelix.Common.Notifications.CustomNotifications.Rules;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.VPN.Connection.Notifications;

namespace Calvelix.Vpn.Connection.Notifications.Rules;

public class VpnConnectionMatchingNotificationRule : ICustomNotificationNotifierRule
{
    private static readonly HashSet<Type> _notificationTypesToIgnoreDuplicates =
    [
        typeof(VpnConnectingNotificationViewModel)
    ];

    private readonly ICustomNotificationManager _notificationManager;

    public VpnConnectionMatchingNotificationRule(ICustomNotificationManager notificationManager)
    {
        _notificationManager = notificationManager;
    }

    public Task<bool> ShouldShow(CustomNotificationViewModel notificationViewModel)
    {
        var viewModelType = notificationViewModel.GetType();

        // The lookup uses the exact runtime type, so a class derived from a listed view model is
        // not in the set and is always shown.
        if (!_notificationTypesToIgnoreDuplicates.Contains(viewModelType))
        {
            return Task.FromResult(true);
        }

        var currentNotificationViewModel = _notificationManager.GetCurrentNotification();
        var currentNotificationViewModelType = currentNotificationViewModel?.GetType();

        // With no current notification the compared type is null, so the listed notification is
        // shown.
        return Task.FromResult(viewModelType != currentNotificationViewModelType);
    }
}
