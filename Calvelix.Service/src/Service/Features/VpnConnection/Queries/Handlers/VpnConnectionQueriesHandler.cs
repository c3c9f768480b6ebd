using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Features.VpnConnection.Connectors;
using Calvelix.Service.Features.VpnConnection.Models.Mappers;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Queries.Handlers;

public class VpnConnectionQueriesHandler : IRequestHandler<VpnConnectionStateQuery, VpnConnectionState>
{
    private readonly IVpnConnector _vpnConnector;

    public VpnConnectionQueriesHandler(
        IVpnConnector vpnConnector
    )
    {
        _vpnConnector = vpnConnector;
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. With no active connection it reports
    /// Disabled (not paused) and Disconnected without details instead of null, so callers always receive a
    /// model.
    /// </summary>
    public Task<VpnConnectionState> Handle(VpnConnectionStateQuery request, CancellationToken cancellationToken)
    {
        var activeConnectionState = _vpnConnector.GetActiveConnectionState();
        var model = activeConnectionState is not null
            ? VpnConnectionStateMapper.Map(activeConnectionState)
            : new VpnConnectionState
            {
                PauseState = PauseStates.Disabled,
                VpnState = VpnState.Disconnected,
                ConnectionDetails = null
            };

        return Task.FromResult(model);
    }
}
