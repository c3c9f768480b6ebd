/*
 * Reacts to two-factor events from the Caliburn.Micro event aggregator by opening or closing
 * settings dialogs through IDialogNotifier. A verification request opens the verification dialog
 * with the request's purpose, and a setup request opens the enable dialog. A change, an error or
 * applied settings close the verification dialog. The class keeps no state, so the handlers can
 * run in any order.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.Features.WebContentBlocker.ViewModels;

namespace Calvelix.Features.WebContentBlocker.Managers;

public class TwoFactorAuthenticationDialogManager : 
    IHandle<TwoFactorAuthenticationRequired>,
    IHandle<TwoFactorAuthenticationSetupRequired>,
    IHandle<WebContentBlockerSettingsApplied>,
    IHandle<TwoFactorAuthenticationChanged>,
    IHandle<TwoFactorAuthenticationError>
{
    private readonly IDialogNotifier _dialogNotifier;

    public TwoFactorAuthenticationDialogManager(IDialogNotifier dialogNotifier)
    {
        _dialogNotifier = dialogNotifier;
    }

    /// <summary>
    /// A completed change ends the verification flow, so the verification dialog is dismissed; the
    /// enable dialog is never closed by this class.
    /// </summary>
    public async Task HandleAsync(TwoFactorAuthenticationChanged message, CancellationToken cancellationToken)
    {
        await _dialogNotifier.Close<TwoFactorAuthenticationDialogViewModel>();
    }

    /// <summary>
    /// Only dismisses the dialog; WebContentBlockerNotificationManager also handles this event and
    /// shows the error toast.
    /// </summary>
    public async Task HandleAsync(TwoFactorAuthenticationError message, CancellationToken cancellationToken)
    {
        await _dialogNotifier.Close<TwoFactorAuthenticationDialogViewModel>();
    }

    public async Task HandleAsync(TwoFactorAuthenticationRequired message, CancellationToken cancellationToken)
    {
        // message.Purpose is handed to the dialog as its argument, so one dialog type serves
        // locking, unlocking and saving requests.
        await _dialogNotifier.Show<TwoFactorAuthenticationDialogViewModel>(ProductType.Settings, message.Purpose);
    }

    public async Task HandleAsync(TwoFactorAuthenticationSetupRequired message, CancellationToken cancellationToken)
    {
        await _dialogNotifier.Show<EnableTwoFactorAuthenticationDialogViewModel>(ProductType.Settings);
    }

    public async Task HandleAsync(WebContentBlockerSettingsApplied message, CancellationToken cancellationToken)
    {
        // Settings being applied means verification succeeded, so a verification dialog still open
        // is dismissed.
        await _dialogNotifier.Close<TwoFactorAuthenticationDialogViewModel>();
    }
}
