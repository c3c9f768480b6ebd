/*
 * Gets the current VPN connection state by sending a VpnConnectionStateQuery through MediatR, then
 * maps the contract result to this feature's own model.
 */
using MediatR;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Providers;

public interface IVpnConnectionStateProvider
{
    public Task<VpnConnectionState> GetVpnConnectionState();
}

public class VpnConnectionStateProvider(IMediator mediator) : IVpnConnectionStateProvider
{
    private readonly IMediator _mediator = mediator;

    public async Task<VpnConnectionState> GetVpnConnectionState()
    {
        // The fully qualified generic argument picks the contract type, because this feature has
        // its own VpnConnectionState with the same name.
        var vpnConnectionState =
            await _mediator.Send<Calvelix.ServiceContracts.VpnConnection.Models.VpnConnectionState>(
                new VpnConnectionStateQuery());

        return vpnConnectionState.MapToModel();
    }
}
