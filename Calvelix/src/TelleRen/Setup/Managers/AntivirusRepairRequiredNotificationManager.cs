/*
 * Shows a critical antivirus notification when a corrupted setup is detected, limiting how often
 * it reappears. Whether it shows depends on the stored display history for the "AntivirusRepair"
 * dialog. A disabled entry suppresses it; an entry that was never shown lets it through; otherwise
 * the configured interval since the last showing must have passed. Activating the notification
 * records it as shown. The primary button navigates to the antivirus main view and brings the app
 * forward. After a successful setup the shown state is reset, so the next corruption notifies at
 * once.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Dialogs;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Routing.Models;
using Calvelix.AntivirusService.Contracts.Setup.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Texts = Calvelix.Application.Resources.Texts;
using TelleRen.Setup.Options;

namespace TelleRen.Setup.Managers;

public class AntivirusRepairRequiredNotificationManager : IHandle<CorruptedSetupDetected>, IHandle<SetupFinished>
{
    /// <summary>
    /// This key ties the history reads, shown/reset/disable writes and throttling in this class to
    /// one stored entry.
    /// </summary>
    private const string DialogName = "AntivirusRepair";
    
    private readonly IDialogSettingsRepository _dialogSettingsRepository;
    private readonly IUserNotifier _userNotifier;
    private readonly IAppNavigator _appNavigator;
    private readonly IAppService _appService;
    private readonly ITimeProvider _timeProvider;
    private readonly AntivirusSetupOptions _antivirusSetupOptions;

    public AntivirusRepairRequiredNotificationManager(
        IUserNotifier userNotifier, IAppNavigator appNavigator, IAppService appService,
        IDialogSettingsRepository dialogSettingsRepository, ITimeProvider timeProvider, AntivirusSetupOptions antivirusSetupOptions)
    {
        _dialogSettingsRepository = dialogSettingsRepository;
        _userNotifier = userNotifier;
        _appNavigator = appNavigator;
        _appService = appService;
        _timeProvider = timeProvider;
        _antivirusSetupOptions = antivirusSetupOptions;
    }

    public async Task HandleAsync(CorruptedSetupDetected message, CancellationToken cancellationToken)
    {
        var dialogEntry = await _dialogSettingsRepository.GetDialogDisplayInfo(DialogName);
        // The entry may be null when the dialog has no history, which counts as never shown.
        if (!ShouldShowNotification(dialogEntry))
        {
            return;
        }

        await _userNotifier.ShowProductNotification(ProductType.Antivirus, new NotificationModel
        {
            Type = NotificationType.Action,
            CategoryType = NotificationCategoryType.Critical,
            MainText = Texts.Antivirus_Setup_RepairRequiredNotification_Title,
            Description = null,
            PrimaryAction = (
                Text: Texts.Antivirus_Setup_RepairRequiredNotification_ButtonText,
                Action: async () =>
                {
                    await OpenAntivirus();
                }
            ),
            TertiaryAction = GetTertiaryAction(dialogEntry),
            ActivateAction = async () => 
            {
                await _dialogSettingsRepository.SaveDialogShown(DialogName);
            }
        });
    }

    public Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
    {
        if (message.WasSuccess)
        {
            // Clearing the shown state means a later corruption skips the interval wait.
            _dialogSettingsRepository.ResetDialogShown(DialogName);
        }

        return Task.CompletedTask;
    }

    private (string Text, System.Action Action) GetTertiaryAction(DialogDisplayHistoryEntry dialogEntry)
    {
        (string Text, System.Action Action) action = (
            Text: Texts.Notification_Button_DoNotShowAgain,
            Action: async () => await _dialogSettingsRepository.DisableDialog(DialogName)
        );
        
        // The "do not show again" button is offered only from the second showing onward; on the
        // first showing both parts of the tuple are null.
        return dialogEntry?.LastTimeShown == null
            ? (Text: null, Action: null)
            : action;
    }

    private bool ShouldShowNotification(DialogDisplayHistoryEntry dialogEntry)
    {
        // Disabling outranks everything, including an interval that has long passed.
        if (dialogEntry?.IsDisabled == true)
        {
            return false;
        }

        if (dialogEntry?.LastTimeShown == null)
        {
            return true;
        }

        // The interval is measured from the last recorded showing; for example, with a 24-hour
        // interval, a showing 10 hours ago keeps it hidden.
        return _timeProvider.IsIntervalPassed(dialogEntry.LastTimeShown.Value.DateTime, _antivirusSetupOptions.RepairRequiredNotificationInterval);
    }

    private async Task OpenAntivirus()
    {
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
        _appService.BringAppToFront();
    }
}
