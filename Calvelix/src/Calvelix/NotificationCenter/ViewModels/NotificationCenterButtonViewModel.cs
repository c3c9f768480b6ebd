/*
 * Drives the notification center button. AnyUnreadNotifications is recomputed from the observer's
 * filtered list on every read, so the view model holds no unread state of its own. Each of the
 * three handled events, and InitializeAsync, only raises a change notification for that property
 * so bound views read it again. OpenNotificationsInbox fetches the same filtered list. It shows an
 * all-caught-up info dialog when the list is empty and otherwise opens the inbox dialog with it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.NotificationCenter.Events;
using Calvelix.NotificationCenter.Observers;

namespace Calvelix.NotificationCenter.ViewModels;

public class NotificationCenterButtonViewModel : AppScreen,
    IHandle<InAppNotificationsChanged>,
    IHandle<FeatureFilterStateChanged>,
    IHandle<InAppNotificationRead>
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IInAppNotificationsObserver _observer;

    public NotificationCenterButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, IInAppNotificationsObserver observer)
        : base(eventAggregator, analyticsController)
    {
        _dialogManager = dialogManager;
        _observer = observer;
    }

    /// <summary>
    /// Calls the observer on each access; true when at least one filtered notification has IsRead
    /// false, and false for an empty list.
    /// </summary>
    public bool AnyUnreadNotifications => GetNotifications().Any(a => !a.IsRead);

    public Task HandleAsync(FeatureFilterStateChanged message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(AnyUnreadNotifications));
        return Task.CompletedTask;
    }

    public Task HandleAsync(InAppNotificationRead message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(AnyUnreadNotifications));
        return Task.CompletedTask;
    }

    public Task HandleAsync(InAppNotificationsChanged message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(AnyUnreadNotifications));
        return Task.CompletedTask;
    }

    public async Task OpenNotificationsInbox()
    {
        var inAppNotifications = GetNotifications();

        // A list count can't be negative, so this branch is only the empty case.
        if (inAppNotifications.Count <= 0)
        {
            await _dialogManager.Show(Calvelix.Dialogs.DialogTemplate.DialogIconType.Info, header: Texts.AppSettings_SectionName_Notifications,
                message: Texts.NotificationCenter_YouAreAllCaughtUp, primaryActionText: Texts.OkScreen_ButtonText_GotIt);

            return;
        }

        // The same list that was checked is passed on, so the inbox gets exactly the notifications
        // counted above.
        await _dialogManager.LegacyShowNotificationCenterInbox(inAppNotifications);
    }

    internal override Task InitializeAsync()
    {
        NotifyOfPropertyChange(nameof(AnyUnreadNotifications));
        return Task.CompletedTask;
    }

    private List<Domain.NotificationCenter.Models.InAppNotification> GetNotifications() =>
        _observer.GetFilteredNotifications();
}
