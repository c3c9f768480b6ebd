/*
 * Reacts to antivirus setup outcomes and to entering the main antivirus router. Users who used the
 * legacy antivirus are warned once, on their first visit to that router, that an antivirus update
 * is needed. The saved setting keeps the warning from repeating. When a setup finishes, failures
 * are packed into a model for the result handler. Successes, first given an empty scan for legacy
 * users, go to the same handler's success path along with the reboot flag.
 */
using Caliburn.Micro;
using TelleRen.Setup.Models;
using TelleRen.Setup.Services;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup.Models;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup.Legacy;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;

namespace TelleRen.Setup.Managers;

public class AntivirusSetupFlowManager : IHandle<AntivirusSetupFinished>, IHandle<ActiveRouterChanged>
{
    private readonly ILegacyAntivirusService _legacyAntivirusService;
    private readonly SettingsStorage _settingsStorage;
    private readonly IScanClient _scanClient;
    private readonly IAntivirusSetupResultHandler _antivirusSetupResultHandler;
    private readonly IDialogNotifier _dialogNotifier;

    public AntivirusSetupFlowManager(ILegacyAntivirusService legacyAntivirusService,
        SettingsStorage settingsStorage, IScanClient scanClient,
        IAntivirusSetupResultHandler antivirusSetupResultHandler, IDialogNotifier dialogNotifier)
    {
        _legacyAntivirusService = legacyAntivirusService;
        _settingsStorage = settingsStorage;
        _scanClient = scanClient;
        _antivirusSetupResultHandler = antivirusSetupResultHandler;
        _dialogNotifier = dialogNotifier;
    }

    public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        if (message.RouterType != RouterType.AntivirusMain)
            return;

        // Users who never used the legacy antivirus are never shown the update dialog.
        if (!await _legacyAntivirusService.WasUsingAntivirusBefore())
            return;

        if (await _settingsStorage.GetWasNotifiedAntivirusUpdateNeeded())
            return;

        // The flag is saved before the dialog is shown, so the warning is not offered again even
        // if showing it fails.
        await _settingsStorage.SaveWasNotifiedAntivirusUpdateNeeded(true);
        await ShowAntivirusSetupIsNeededDialog();
    }

    public async Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        if (!message.WasSuccess)
        {
            // Copies the failure details from the event one to one, including the last executed
            // step as FailureStep.
            var model = new AntivirusSetupFailedModel
            {
                IsRebootNeeded = message.IsRebootNeeded,
                SetupReason = message.SetupReason,
                Reason = message.Reason,
                FailureStep = message.LastStepExecuted,
                PreviousSetupDetails = message.PreviousSetupDetails
            };
            await _antivirusSetupResultHandler.HandleAntivirusSetupFailed(model);
            return;
        }

        // Legacy users get an empty scan recorded after a successful setup.
        if (await _legacyAntivirusService.WasUsingAntivirusBefore())
            await _scanClient.AddEmptyScan();
        // The second argument is true for every setup reason other than Install, such as a repair
        // or update.
        await _antivirusSetupResultHandler.HandleAntivirusSetupSuccessful(message.IsRebootNeeded,
            message.SetupReason != SetupReason.Install);
    }

    private async Task ShowAntivirusSetupIsNeededDialog()
    {
        // The primary action is null, so the button only carries its text and runs no callback.
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.AntivirusSetup_UpdatedNeeded_Message,
            Description = Texts.AntivirusSetup_UpdatedNeeded_Description,
            PrimaryAction = (Texts.AntivirusSetup_UpdatedNeeded_PrimaryButtonText, null)
        });
    }
}
