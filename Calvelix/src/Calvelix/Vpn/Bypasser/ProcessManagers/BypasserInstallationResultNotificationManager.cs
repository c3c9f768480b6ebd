/*
 * Turns a bypasser-installation-finished message into a dialog shown to the user. The message's
 * success flag picks one of two dialog models, and each model carries a primary button bound to a
 * private callback. On success, the button opens the split tunneling screen through the app
 * navigator. On failure, the button publishes a browser request for the chat-with-us link on the
 * UI thread. Both callbacks start their work without awaiting it, so the dialog's button handler
 * returns at once.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Features.SplitTunneling.ViewModels;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Utilities;

namespace Calvelix.Vpn.Bypasser.ProcessManagers;

public class BypasserInstallationResultNotificationManager : IHandle<BypasserInstallationFinished>
{
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppNavigator _appNavigator;

    public BypasserInstallationResultNotificationManager(IDialogNotifier dialogNotifier, IEventAggregator eventAggregator, IAppNavigator appNavigator)
    {
        _dialogNotifier = dialogNotifier;
        _eventAggregator = eventAggregator;
        _appNavigator = appNavigator;
    }

    public async Task HandleAsync(BypasserInstallationFinished message, CancellationToken cancellationToken)
    {
        // Only the success flag is read: true gives the success dialog with a success icon, false
        // gives the failure dialog with a warning icon.
        var dialog = message.WasSuccess
            ? CreateSuccessfulInstallationDialog()
            : CreateFailedInstallationDialog();
        // Both outcomes are shown under the general product type, so the dialog is not tied to a
        // VPN-specific product context.
        await _dialogNotifier.Show(ProductType.General, dialog);
    }

    private DialogModel CreateSuccessfulInstallationDialog()
    {
        return new()
        {
            Type = DialogIconType.Success,
            MainText = Texts.Vpn_BypasserSuccsesfulInstallationResultDialog_MainText,
            Description = Texts.Vpn_BypasserSuccsesfulInstallationResultDialog_Description,
            PrimaryAction = (Texts.Vpn_BypasserSuccsesfulInstallationResultDialog_PrimaryActionText, OpenBypasserSettings)
        };
    }

    private DialogModel CreateFailedInstallationDialog()
    {
        return new()
        {
            Type = DialogIconType.Warning,
            MainText = Texts.Vpn_BypasserFailedInstallationResultDialog_MainText,
            Description = Texts.Vpn_BypasserFailedInstallationResultDialog_Description,
            PrimaryAction = (Texts.Vpn_BypasserFailedInstallationResultDialog_PrimaryActionText, ContactSupport)
        };
    }

    /// <summary>
    /// Used as a synchronous button callback, so the navigation task is started and discarded
    /// rather than awaited.
    /// </summary>
    private void OpenBypasserSettings()
    {
        _appNavigator.OpenScreen<SplitTunnelingViewModel>().Forget();
    }

    private void ContactSupport()
    {
        // Publishing goes through the event aggregator instead of the navigator, leaving the
        // browser handling to whichever subscriber receives the message.
        _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs)).Forget();
    }
}
