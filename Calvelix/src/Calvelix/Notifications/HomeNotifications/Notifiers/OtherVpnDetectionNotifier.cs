/*
 * Shows a warning dialog with a single dismiss action whenever the other-VPN detector raises an
 * event reporting another VPN. Nothing is shown until SubscribeToEvents attaches the handler, and
 * each further call attaches another one, so one detection would then open more than one dialog.
 */
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.VPN;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Models;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Application.Resources;

namespace Calvelix.Notifications.HomeNotifications.Notifiers;

public class OtherVpnDetectionNotifier
{
    private readonly IOtherVpnDetector _otherVpnDetector;
    private readonly IDialogNotifier _dialogNotifier;

    public OtherVpnDetectionNotifier(
        IOtherVpnDetector otherVpnDetector,
        IDialogNotifier dialogNotifier)
    {
        _otherVpnDetector = otherVpnDetector;
        _dialogNotifier = dialogNotifier;
    }

    public void SubscribeToEvents()
    {
        _otherVpnDetector.OnOtherVpnDetected += async (_, args) =>
        {
            // Events whose IsVpnDetected is false are ignored.
            if (args.IsVpnDetected)
            {
                await ShowOtherVpnDetected();
            }
        };
    }

    private async Task ShowOtherVpnDetected()
    {
        // The only action is dismiss, with a null callback, so the dialog just closes.
        await _dialogNotifier.Show(ProductType.General, new DialogModel()
        {
            Type = DialogIconType.Warning,
            MainText = Texts.OtherVpnDetected_DifferentVpn,
            Description = Texts.OtherVpnDetected_AvoidIssues,
            PrimaryAction = (Texts.OtherVpnDetected_Dismiss, null),
            DialogContext = new OnboardingDialogContext(),
        });
    }
}
