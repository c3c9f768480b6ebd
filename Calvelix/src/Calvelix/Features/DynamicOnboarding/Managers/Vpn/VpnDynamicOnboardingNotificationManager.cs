/*
 * Shows a warning dialog when a VPN error is reported while onboarding is active, and ignores VPN
 * errors at any other time. The dialog's primary action opens a second dialog for sending
 * diagnostics, which carries the original error message. The chain is VpnErrorOccurred, then the
 * warning, then the optional diagnostics dialog, with both dialogs shown through the same notifier
 * under the general product type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Features.Diagnostics.Dialogs;
using Calvelix.Features.Diagnostics.Models;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.DynamicOnboarding.Models;

namespace Calvelix.Features.DynamicOnboarding.Managers.Vpn;

public class VpnDynamicOnboardingNotificationManager : IHandle<VpnErrorOccurred>
{
    private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;
    private readonly IDialogNotifier _dialogNotifier;

    public VpnDynamicOnboardingNotificationManager(IDynamicOnboardingStateManager dynamicOnboardingStateManager, IDialogNotifier dialogNotifier)
    {
        _dynamicOnboardingStateManager = dynamicOnboardingStateManager;
        _dialogNotifier = dialogNotifier;
    }

    public async Task HandleAsync(VpnErrorOccurred message, CancellationToken cancellationToken)
    {
        if (_dynamicOnboardingStateManager.IsOnboardingActive)
        {
            // The description joins its two parts with two line breaks, which leaves a blank line
            // between them. The action lambda captures this event's message, so the diagnostics
            // dialog gets this error text even if the button is clicked later.
            await _dialogNotifier.Show(
                ProductType.General,
                new DialogModel
                {
                    Type = DialogIconType.Warning,
                    MainText = Texts.DynamicOnboarding_Vpn_CantConnectTitle,
                    Description = Texts.DynamicOnboarding_Vpn_ErrorDescriptionPart1 + Environment.NewLine + Environment.NewLine + Texts.DynamicOnboarding_Vpn_ErrorDescriptionPart2,
                    PrimaryAction = (Texts.Start_SendDiagnostics, async () => await ShowSendDiagnosticsDialog(message.ErrorMessage)),
                    DialogContext = new OnboardingDialogContext()
                });
        }
    }

    private async Task ShowSendDiagnosticsDialog(string errorMessage)
    {
        // The description puts a prefix before the raw error text, so an error message "timeout"
        // becomes "VpnConnectionError#timeout". The tag is fixed for this onboarding case.
        await _dialogNotifier.Show<SendDiagnosticsDialogViewModel>(
            ProductType.General,
            new SendDiagnosticsDialogModel { Description = $"VpnConnectionError#{errorMessage}", Tag = "unable_to_connect_onboarding" });
    }
}
