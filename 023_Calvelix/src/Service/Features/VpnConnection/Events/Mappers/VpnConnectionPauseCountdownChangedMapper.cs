using Contracts = Calvelix.ServiceContracts;

namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

/// <summary>
/// The source event lives in VpnLogout.Events, hence that using; the Contracts alias keeps the
/// client type apart from it.
/// </summary>
public class VpnConnectionPauseCountdownChangedMapper
    : VpnEventMapper<VpnConnectionPauseCountdownChanged, Contracts.VpnConnection.Events.VpnConnectionPauseCountdownChanged>
{
    protected override Contracts.VpnConnection.Events.VpnConnectionPauseCountdownChanged MapInternal(
        VpnConnectionPauseCountdownChanged @event)
    {
        return new Contracts.VpnConnection.Events.VpnConnectionPauseCountdownChanged()
        {
            ConnectionId = @event.ConnectionId,
            RemainingTime = @event.RemainingTime
        };
    }
}
