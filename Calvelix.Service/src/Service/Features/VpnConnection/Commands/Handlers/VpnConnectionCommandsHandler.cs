using MediatR;
using Calvelix.Service.Features.VpnConnection.Connectors;
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Commands.Handlers;

/// <summary>
/// Handles all seven connection commands by passing each one to IVpnConnector. No command returns a
/// value, so callers can only await completion or see an exception.
/// </summary>
public class VpnConnectionCommandsHandler :
    IRequestHandler<ConnectCommand>,
    IRequestHandler<ConnectManuallyCommand>,
    IRequestHandler<RecoverConnectionCommand>,
    IRequestHandler<UpdateVpnConnectionExitLocationCommand>,
    IRequestHandler<DisconnectCommand>,
    IRequestHandler<PauseCommand>,
    IRequestHandler<DisablePauseCommand>
{
    private readonly IVpnConnector _vpnConnector;

    public VpnConnectionCommandsHandler(IVpnConnector vpnConnector)
    {
        _vpnConnector = vpnConnector;
    }

    /// <summary>
    /// Handle the connect command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async Task Handle(ConnectCommand command, CancellationToken cancellationToken)
    {
        // The cancellation token is not passed on, so cancelling the request does not stop the
        // connector call once it has started.
        await _vpnConnector.Connect(new VpnConnectRequest
        {
            ConnectionId = command.ConnectionId,
            Location = command.Location,
            Protocol = command.Protocol,
            DnsHosts = command.DnsHosts,
            RestrictedModeState = command.RestrictedModeState,
            SubscriptionState = command.SubscriptionState,
            ConnectionReason = command.ConnectionReason,
            ConnectionChangeIntent = command.ConnectionChangeIntent,
        });
    }

    /// <summary>
    /// Handle the connect manually command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async Task Handle(ConnectManuallyCommand command, CancellationToken cancellationToken)
    {
        // A manual connect takes an explicit host, port, username and password. It has no DNS
        // hosts, restricted mode state or subscription state, unlike Connect.
        await _vpnConnector.ConnectManually(new VpnConnectManuallyRequest
        {
            ConnectionId = command.ConnectionId,
            Location = command.Location,
            Username = command.Username,
            Password = command.Password,
            Protocol = command.Protocol,
            Host = command.Host,
            Port = command.Port,
            ConnectionReason = command.ConnectionReason,
            ConnectionChangeIntent = command.ConnectionChangeIntent,
        });
    }

    /// <summary>
    /// Takes no arguments; the command itself carries nothing the connector needs.
    /// </summary>
    public async Task Handle(DisablePauseCommand request, CancellationToken cancellationToken)
    {
        await _vpnConnector.DisablePause();
    }

    /// <summary>
    /// Handle the disconnect command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async Task Handle(DisconnectCommand command, CancellationToken cancellationToken)
    {
        // A disconnect needs only the reason and intent, with no connection id or location.
        await _vpnConnector.Disconnect(new VpnDisconnectRequest
        {
            ConnectionReason = command.ConnectionReason,
            ConnectionChangeIntent = command.ConnectionChangeIntent,
        });
    }

    /// <summary>
    /// The duration is forwarded as given, with no range check here.
    /// </summary>
    public async Task Handle(PauseCommand request, CancellationToken cancellationToken)
    {
        await _vpnConnector.Pause(request.Duration);
    }

    /// <summary>
    /// Handle the recover connection command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async Task Handle(RecoverConnectionCommand command, CancellationToken cancellationToken)
    {
        // Same field mapping as the connect handler. When VpnConnectRequest gains a field, update
        // both places so a recovered link matches a fresh connect.
        await _vpnConnector.RecoverConnection(new VpnConnectRequest
        {
            ConnectionId = command.ConnectionId,
            Location = command.Location,
            Protocol = command.Protocol,
            DnsHosts = command.DnsHosts,
            RestrictedModeState = command.RestrictedModeState,
            SubscriptionState = command.SubscriptionState,
            ConnectionReason = command.ConnectionReason,
            ConnectionChangeIntent = command.ConnectionChangeIntent,
        });
    }

    public async Task Handle(UpdateVpnConnectionExitLocationCommand request, CancellationToken cancellationToken)
    {
        await _vpnConnector.UpdateExitLocation(request.Location);
    }
}
