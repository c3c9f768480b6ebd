/*
 * Announces that scheduled scans were migrated, tracked through the stored "ScheduledScansUpdated"
 * dialog flag. A migration resets the flag and publishes an UnreadMessage for the antivirus main
 * screen. If the window is hidden, it also shows a notification whose action opens the antivirus
 * feature and brings the app to the front. The next time the antivirus main screen opens with the
 * flag unset, the info dialog is shown and the flag is saved. Whenever the service becomes
 * available while the dialog is still pending, the unread marker is published again.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.Application.Initialization;
using TelleRen.Scan.ViewModels;
using Calvelix.Application.Resources;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Features.Messages;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Notifications.AntivirusNotifications;
using Calvelix.Routing.Events;
using Calvelix.Dialogs;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace TelleRen.Scan;

public class ScheduledScanMigrationNotifier :
    IHandle<ScheduledScansMigrated>,
    IHandle<ScreenOpened>,
    IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IAppService _appService;
    private readonly IAntivirusNotificationManager _notificationManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IDialogSettingsRepository _dialogSettings;

    public ScheduledScanMigrationNotifier(IAppService appService,
        IAntivirusNotificationManager notificationManager,
        IEventAggregator eventAggregator,
        ILegacyDialogManager dialogManager,
        IDialogSettingsRepository dialogSettings)
    {
        _appService = appService;
        _notificationManager = notificationManager;
        _eventAggregator = eventAggregator;
        _dialogManager = dialogManager;
        _dialogSettings = dialogSettings;
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // The unread marker is re-published only while the service is available and the dialog has
        // not been shown yet.
        if (!message.IsAvailable || await IsDialogAlreadyShown())
        {
            return;
        }

        await NotifyUnreadMessage();
    }

    public async Task HandleAsync(ScheduledScansMigrated message, CancellationToken cancellationToken)
    {
        // The flag is reset before the visibility check, so the dialog is pending whether or not a
        // notification is shown.
        await SaveDialogShouldBeShown();

        // With the window visible, the unread marker is enough, and the dialog appears once the
        // antivirus main screen opens.
        if (_appService.IsWindowVisible())
        {
            return;
        }

        await NotifyScheduledScansUpdated();
    }

    public async Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
    {
        if (message.NewScreen is not AntivirusMainViewModel || await IsDialogAlreadyShown())
        {
            return;
        }

        await ShowScheduledScansUpdatedDialog();
        // The flag is saved only after the dialog call returns, so if showing it throws, the
        // dialog is tried again on the next open.
        await SaveDialogShown();
    }

    private async Task<bool> IsDialogAlreadyShown()
        => await _dialogSettings.GetIsDialogShown("ScheduledScansUpdated") ?? true;

    private async Task SaveDialogShown()
        => await _dialogSettings.SaveDialogShown("ScheduledScansUpdated");

    private async Task SaveDialogShouldBeShown()
    {
        await _dialogSettings.ResetDialogShown("ScheduledScansUpdated");
        await NotifyUnreadMessage();
    }

    private async Task NotifyScheduledScansUpdated()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Safe,
            MainText = Texts.Antivirus_Notification_ScheduledScansUpdated_Message,
            Description = Texts.Antivirus_Notification_ScheduledScansUpdated_Description,
            PrimaryAction = (Texts.Antivirus_Notification_ScheduledScansUpdated_PrimaryActionText, async () =>
            {
                await ShowAntivirusSettings();
            })
        });
    }

    private async Task NotifyUnreadMessage() => await _eventAggregator.PublishOnUIThreadAsync(new UnreadMessage
    {
        InScreen = typeof(AntivirusMainViewModel)
    });

    private async Task ShowAntivirusSettings()
    {
        // The feature switch is published first, and the window is then brought forward with the
        // antivirus view selected.
        await _eventAggregator.PublishOnUIThreadAsync(new ShowCalvelixOneFeatureMessage(OneFeature.Antivirus));

        _appService.BringAppToFront();
    }

    private async Task ShowScheduledScansUpdatedDialog()
    {
        await _dialogManager.Show(
            DialogTemplate.DialogIconType.Info,
            Texts.Antivirus_Dialog_ScheduledScansUpdated_Message,
            Texts.Antivirus_Dialog_ScheduledScansUpdated_Description,
            null,
            null,
            Texts.OkScreen_ButtonText_GotIt,
            null,
            null,
            async () => await _dialogManager.LegacyCloseWindow(Texts.Antivirus_Dialog_ScheduledScansUpdated_Description),
            null,
            null,
            null);
    }
}
