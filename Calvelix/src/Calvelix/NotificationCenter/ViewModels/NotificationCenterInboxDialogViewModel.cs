/*
 * Wraps a NotificationCenterInboxViewModel in a dialog screen. The constructor builds the inbox
 * through its factory delegate from the notifications passed in. Activation activates the dialog
 * itself first, then the inner inbox.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.NotificationCenter.ViewModels;

public class NotificationCenterInboxDialogViewModel : DialogScreen
{
    public NotificationCenterInboxDialogViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController, ILegacyDialogManager dialogManager, ICultureController cultureController,
        NotificationCenterInboxViewModel.Factory notificationCenterInbox, IEnumerable<InAppNotification> inAppNotifications) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        NotificationCenterInbox = notificationCenterInbox(inAppNotifications);
    }

    public NotificationCenterInboxViewModel NotificationCenterInbox { get; set; }
    /// <summary>
    /// An async lambda converted to Action runs as async void, so whoever invokes it can't await
    /// the close or observe its exceptions.
    /// </summary>
    public Action CloseAction => async () => await TryCloseAsync();

    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();
        await ActivateExtensions.ActivateAsync(NotificationCenterInbox);
    }

    public delegate NotificationCenterInboxDialogViewModel
        Factory(IEnumerable<InAppNotification> inAppNotifications);
}
