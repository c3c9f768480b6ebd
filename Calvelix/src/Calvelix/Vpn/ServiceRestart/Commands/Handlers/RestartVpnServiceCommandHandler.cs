/*
 * Handles the MediatR restart command by asking the hub connector to restart the VPN service
 * connection. It reports the outcome as an event. A success first shows a success dialog and then
 * publishes the succeeded event. A failure only publishes the failed event.
 */
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Dialogs;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Vpn.ServiceRestart.Commands;
using Calvelix.Vpn.ServiceRestart.Events;

namespace Calvelix.Vpn.ServiceRestart.Commands.Handlers;

public class RestartVpnServiceCommandHandler : IRequestHandler<RestartVpnServiceCommand>
{
    private readonly IVpnHubConnector _vpnHubConnector;
    private readonly IEventAggregator _eventAggregator;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly ILegacyDialogManager _legacyDialogManager;

    public RestartVpnServiceCommandHandler(
        IVpnHubConnector vpnHubConnector,
        IEventAggregator eventAggregator,
        IDialogNotifier dialogNotifier,
        ILegacyDialogManager legacyDialogManager)
    {
        _vpnHubConnector = vpnHubConnector;
        _eventAggregator = eventAggregator;
        _dialogNotifier = dialogNotifier;
        _legacyDialogManager = legacyDialogManager;
    }

    public async Task Handle(RestartVpnServiceCommand request, CancellationToken cancellationToken)
    {
        var result = await _vpnHubConnector.RestartConnectionAsync();
        if (result.IsSuccess)
        {
            // The dialog is awaited before the event goes out, so subscribers to the success event
            // run after it.
            await _legacyDialogManager.LegacyShowSuccess();
            await PublishMessage(new VpnServiceRestartSucceeded());
        }
        else
        {
            await PublishMessage(new VpnServiceRestartFailed());
        }
    }

    /// <summary>
    /// Publishes on the calling thread and awaits the handlers, so Handle completes only after
    /// subscribers have processed the event.
    /// </summary>
    private async Task PublishMessage<T>(T message)
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(message);
    }
}
