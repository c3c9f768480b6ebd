/*
 * Exposes the service's VPN connection operations by turning each request into a MediatR command
 * or query and awaiting mediator.Send. No method holds state or logic of its own, so all behavior
 * lives in the handlers. Only GetVpnConnectionState returns data.
 */
using MediatR;
using Calvelix.Service.Features.VpnConnection.Commands;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Hubs;

public class VpnConnectionHub : IVpnConnectionHub
{
    private readonly IMediator _mediator;

    public VpnConnectionHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Only the reason and intent are forwarded; a disconnect carries no connection ID or location.
    /// </summary>
    public async Task Disconnect(VpnDisconnectRequest request)
    {
        await _mediator.Send(new DisconnectCommand
        {
            ConnectionReason = request.ConnectionReason,
            ConnectionChangeIntent = request.ConnectionChangeIntent
        });
    }

    /// <summary>
    /// Copies eight request fields one to one; a field added to VpnConnectRequest reaches the
    /// handler only if it is also copied here and in RecoverConnection.
    /// </summary>
    public async Task Connect(VpnConnectRequest request)
    {
        await _mediator.Send(new ConnectCommand
        {
            ConnectionId = request.ConnectionId,
            Location = request.Location,
            Protocol = request.Protocol,
            DnsHosts = request.DnsHosts,
            RestrictedModeState = request.RestrictedModeState,
            SubscriptionState = request.SubscriptionState,
            ConnectionChangeIntent = request.ConnectionChangeIntent,
            ConnectionReason = request.ConnectionReason
        });
    }

    public async Task ConnectManually(VpnConnectManuallyRequest request)
    {
        // The manual path carries user-supplied credentials, host and port instead of DNS hosts,
        // restricted mode and subscription state.
        await _mediator.Send(new ConnectManuallyCommand
        {
            ConnectionId = request.ConnectionId,
            Location = request.Location,
            Username = request.Username,
            Password = request.Password,
            Protocol = request.Protocol,
            Host = request.Host,
            Port = request.Port,
            ConnectionReason = request.ConnectionReason,
            ConnectionChangeIntent = request.ConnectionChangeIntent
        });
    }

    public async Task DisablePause()
    {
        await _mediator.Send(new DisablePauseCommand());
    }

    /// <summary>
    /// Duration is passed on without any check here.
    /// </summary>
    public async Task Pause(TimeSpan duration)
    {
        await _mediator.Send(new PauseCommand {Duration = duration});
    }

    public async Task UpdateExitLocation(Location location)
    {
        await _mediator.Send(new UpdateVpnConnectionExitLocationCommand {Location = location});
    }

    public async Task<VpnConnectionState> GetVpnConnectionState()
    {
        VpnConnectionState state = await _mediator.Send(new Queries.VpnConnectionStateQuery());

        return state;
    }

    public async Task RecoverConnection(VpnConnectRequest request)
    {
        // Uses the same field mapping as Connect but sends RecoverConnectionCommand, so the two
        // flows differ only in which handler runs.
        await _mediator.Send(new RecoverConnectionCommand()
        {
            ConnectionId = request.ConnectionId,
            Location = request.Location,
            Protocol = request.Protocol,
            DnsHosts = request.DnsHosts,
            RestrictedModeState = request.RestrictedModeState,
            SubscriptionState = request.SubscriptionState,
            ConnectionChangeIntent = request.ConnectionChangeIntent,
            ConnectionReason = request.ConnectionReason
        });
    }
}
