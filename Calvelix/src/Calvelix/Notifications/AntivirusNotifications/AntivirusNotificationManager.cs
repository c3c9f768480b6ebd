/*
 * Reacts to antivirus ThreatAdded events from real-time protection scans. Once past the throttle,
 * it asks the threats store for the real-time threat count and picks a single-threat or
 * multiple-threat critical alert. Both alerts offer a button that opens the quarantine screen as a
 * modal and brings the app to front. The public Show methods convert the interface's notification
 * model into a critical custom notification via ToCustomNotification, and the caller chooses only
 * the notification type. ShowWebsiteBlocked chains a blocked-site pop-up to an exclusion request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using TelleRen.NetProtection.Models;
using TelleRen.NetProtection.Notifications;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Threats;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using AntivirusThreatAdded = Calvelix.AntivirusService.Contracts.Threats.Events.ThreatAdded;

namespace Calvelix.Notifications.AntivirusNotifications;

/// <summary>
/// Raises one critical tray alert for real-time threats, throttled so a burst of detections
/// produces a single pop-up. Also shows the antivirus notifiers' pop-ups as custom notifications
/// of the critical category.
/// </summary>
public class AntivirusNotificationManager : IHandle<AntivirusThreatAdded>, IAntivirusNotificationManager
{
    private readonly IAppService _appService;
    private readonly ICustomNotificationNotifier _notifier;
    private readonly IThreatsStore _threatsStore;
    /// <summary>
    /// Shared across all HandleAsync calls and constructed with a two-second span; a false Check
    /// result drops the alert.
    /// </summary>
    private readonly TimeThrottle _realtimeNotificationThrottle = new(TimeSpan.FromSeconds(2));
    private readonly IAppNavigator _appNavigator;

    public AntivirusNotificationManager(ICustomNotificationNotifier notifier, IAppService appService,
        IThreatsStore threatsStore, IAppNavigator appNavigator)
    {
        _notifier = notifier;
        _appService = appService;
        _threatsStore = threatsStore;
        _appNavigator = appNavigator;
    }

    /// <summary>
    /// Exits early in a fixed order: scan type, then throttle, then count lookup. The store is
    /// queried only for alerts that will be shown.
    /// </summary>
    public async Task HandleAsync(AntivirusThreatAdded message, CancellationToken cancellationToken)
    {
        // Threats found by other scan types produce no pop-up from this handler.
        if (message.ScanType is not ScanType.RealtimeProtection) return;

        // Check runs only for real-time threats, so other scan types never consume the throttle.
        if (!_realtimeNotificationThrottle.Check()) return;

        // The inner await fetches the count, the conditional picks which notification task to
        // start, and the outer await waits for it. A count of 0 or 1 takes the single-threat text.
        // For example, a count of 1 gives the single-threat description and a count of 3 gives the
        // multiple-threats one.
        await (await _threatsStore.GetRealtimeProtectionThreatsCount() is <= 1
            ? NotifyRealtimeProtectionFoundSingleThreat()
            : NotifyRealtimeProtectionFoundMultipleThreats());
    }

    private async Task NotifyRealtimeProtectionFoundSingleThreat()
    {
        // Action type with the critical category; the primary button's callback opens quarantine
        // when it is pressed, not when the alert is shown.
        await _notifier.Show(new Calvelix.Common.Notifications.CustomNotifications.Models.NotificationModel
        {
            Type = NotificationType.Action,
            MainText = Texts.Antivirus_Notification_RealtimeThreatFound_PrimaryText,
            Description = Texts.Antivirus_NotificationRealtimeThreatFound_SingleThreatDescription,
            PrimaryAction = (Texts.Antivirus_NotificationRealtimeThreatFound_PrimaryButtonText, async () =>
                await ShowQuarantine()),
            CategoryType = NotificationCategoryType.Critical
        });
    }

    private async Task NotifyRealtimeProtectionFoundMultipleThreats()
    {
        await _notifier.Show(new Calvelix.Common.Notifications.CustomNotifications.Models.NotificationModel()
        {
            Type = NotificationType.Action,
            MainText = Texts.Antivirus_Notification_RealtimeMultipleThreatFound_PrimaryText,
            Description = Texts.Antivirus_NotificationRealtimeThreatFound_MultiThreatsDescription,
            PrimaryAction = (Texts.Antivirus_NotificationRealtimeMultipleThreatsFound_PrimaryButtonText, async () =>
                await ShowQuarantine()),
            CategoryType = NotificationCategoryType.Critical
        });
    }

    /// <summary>
    /// An action notification, which stays until it is closed.
    /// </summary>
    public Task Show(NotificationModel notificationModel) =>
        _notifier.Show(ToCustomNotification(notificationModel, NotificationType.Action));

    /// <summary>
    /// An unnecessary-action notification, which closes by itself after the interval the
    /// notification options set for that kind.
    /// </summary>
    public Task ShowWithAutoClose(NotificationModel notificationModel) =>
        _notifier.Show(ToCustomNotification(notificationModel, NotificationType.UnnecessaryAction));

    /// <summary>
    /// Custom notifications close after the interval their options set for their kind, so
    /// closeInterval is not used.
    /// </summary>
    public Task ShowWithAutoClose(NotificationModel notificationModel, TimeSpan closeInterval) =>
        ShowWithAutoClose(notificationModel);

    /// <summary>
    /// The blocked address, as web protection's own notification shows it, with the offer to
    /// exclude it.
    /// </summary>
    public Task ShowWebsiteBlocked(string url) =>
        _notifier.Show<WebsiteBlockedViewModel>(url, (Func<Task>)(() =>
            _notifier.Show<AddWebsiteToExclusionsRequestedViewModel>(new WebProtectionDetectedWebsiteModel
            {
                Url = url,
                ExclusionType = WebExclusionType.Url
            })));

    /// <summary>
    /// Copies the text and all four actions unchanged and always sets the critical category. Only
    /// the type varies by caller: Action for Show and UnnecessaryAction for ShowWithAutoClose.
    /// </summary>
    private static Calvelix.Common.Notifications.CustomNotifications.Models.NotificationModel ToCustomNotification(
        NotificationModel model, NotificationType type) => new()
    {
        Type = type,
        CategoryType = NotificationCategoryType.Critical,
        MainText = model.MainText,
        Description = model.Description,
        PrimaryAction = model.PrimaryAction,
        SecondaryAction = model.SecondaryAction,
        TertiaryAction = model.TertiaryAction,
        CloseAction = model.CloseAction
    };

    private async Task ShowQuarantine()
    {
        // The modal is opened before the window is brought to front, and the front call waits for
        // OpenScreen to complete.
        await _appNavigator.OpenScreen<QuarantineViewModel>(RouterType.Modal);
        _appService.BringAppToFront();
    }
}
