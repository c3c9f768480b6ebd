/*
 * Turns VPN connect, disconnect, pause and service-drop error events into user-facing responses.
 * Domain exceptions of the server-side or kill-switch-running type send logged-in users to the VPN
 * router and bring the app forward, and show logged-out users a service restart dialog. Other
 * exceptions get a warning dialog with localized details and a contact-support action that opens
 * the chat link. Connect failures and service drops during a manual connection also attach a close
 * action that goes back a screen when the most recent location is named "Manual".
 */
using System.Threading.Tasks;
using System.Threading;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Routing.Services;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Dialogs;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Computer;
using Calvelix.Domain.Errors;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Routing.Models;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Vpn.ServiceRestart.Notifiers;
using System;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Notifications.HomeNotifications.Notifiers;

public class VpnConnectionErrorNotifier :
    IHandle<DisconnectExceptionOccured>,
    IHandle<ConnectExceptionOccurred>,
    IHandle<VpnDisconnectedBecauseServiceDropped>,
    IHandle<PauseVpnErrorOccurred>
{
    /// <summary>
    /// Each constant's value equals its own name, and it is passed as the dialog's analytics name.
    /// </summary>
    private const string ConnectToVpnFailed = nameof(ConnectToVpnFailed);
    private const string DisconnectFromVpnFailed = nameof(DisconnectFromVpnFailed);

    private readonly ILegacyDialogManager _dialogManager;
    private readonly IServiceRestartNotifier _serviceRestartNotifier;
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IAppNavigator _appNavigator;
    private readonly IUserManager _userManager;
    private readonly IAppService _appService;

    public VpnConnectionErrorNotifier(
        ILegacyDialogManager dialogManager,
        IServiceRestartNotifier serviceRestartNotifier,
        IEventAggregator eventAggregator,
        IVpnConnectionManager vpnConnectionManager,
        IAppNavigator appNavigator,
        IUserManager userManager,
        IAppService appService)
    {
        _dialogManager = dialogManager;
        _serviceRestartNotifier = serviceRestartNotifier;
        _eventAggregator = eventAggregator;
        _vpnConnectionManager = vpnConnectionManager;
        _appNavigator = appNavigator;
        _userManager = userManager;
        _appService = appService;
    }

    public async Task HandleAsync(ConnectExceptionOccurred message, CancellationToken cancellationToken)
    {
        // The close action comes into play only when the exception leads to the general dialog.
        await ShowDomainException(Texts.ErrorScreen_ErrorHeader_ConnectToVpnProblem, message.Exception, ConnectToVpnFailed, ReturnToManualConnectionScreen());
    }

    public async Task HandleAsync(DisconnectExceptionOccured message, CancellationToken cancellationToken)
    {
        // No close action is given, so closing the disconnect dialog triggers no navigation.
        await ShowDomainException(Texts.ErrorScreen_ErrorHeader_DisconnectFromVpnProblem, message.Exception, DisconnectFromVpnFailed);
    }

    public async Task HandleAsync(PauseVpnErrorOccurred message, CancellationToken cancellationToken)
    {
        // The dialog receives a fixed identifier rather than any detail from the message.
        await _dialogManager.LegacyShowSomethingWentWrongDialog("PauseVpnError");
    }

    public async Task HandleAsync(VpnDisconnectedBecauseServiceDropped message, CancellationToken cancellationToken)
    {
        // Drops outside a manual connection are ignored. With no exception here, the dialog shows
        // only the header.
        if (_vpnConnectionManager.IsManualConnection)
        {
            await ShowGeneral(Texts.ErrorScreen_ErrorHeader_ConnectToVpnProblem, ConnectToVpnFailed, closeAction: ReturnToManualConnectionScreen());
        }
    }

    private async Task ShowDomainException(string headerText, DomainException dex, string analyticsName, Action closeAction = null)
    {
        // These two types are handled by navigation or a restart prompt instead of the error
        // dialog.
        var isPrivate = dex.DomainType is DomainExceptionTypes.CalvelixServerSideError or DomainExceptionTypes.KillSwitchAlreadyRunning;
        if (isPrivate && _userManager.IsUserLoggedIn())
        {
            await _appNavigator.GoToRouter(RouterType.Vpn);
            _appService.BringAppToFront();
        }
        else if (isPrivate)
        {
            await _serviceRestartNotifier.ShowServiceRestartDialog(Texts.BackgroundProcessFailScreen_HeaderText, Texts.BackgroundProcessFailScreen_Details);
        }
        else
        {
            await ShowGeneral(headerText, analyticsName, dex, closeAction);
        }
    }

    private async Task ShowGeneral(string headerText, string analyticsName, DomainException dex = null, Action closeAction = null)
    {
        // The message is null when no exception is given, as on the service-drop path.
        await _dialogManager.Show(DialogTemplate.DialogIconType.Warning, header: headerText,
                                    message: dex is not null
                                        ? new LocalizedString("ErrorScreen_Text_ErrorDetailsWithContactSupport", new LocalizedString(dex)).ToString()
                                        : null,
                                    primaryActionText: Texts.ContactSupport,
                                    primaryAction: async () =>
                                    {
                                        await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
                                        // The close action also runs after contact support, so
                                        // that path navigates back as well.
                                        closeAction?.Invoke();
                                    },
                                    closeButtonAction: closeAction,
                                    analyticsName: analyticsName);
    }

    private Action ReturnToManualConnectionScreen()
    {
        // The async lambda is returned as an Action, so it runs as async void and callers cannot
        // await the navigation.
        return async () =>
        {
            // The property pattern matches only a non-null location whose Name is exactly
            // "Manual".
            if (_vpnConnectionManager.MostRecentLocation is { Name: "Manual" })
            {
                await _appNavigator.GoToPreviousScreen();
            }
        };
    }
}
