/*
 * Maps the internal pause countdown event to the pause contract's countdown update, converting the
 * remaining time span into seconds.
 */
using Contracts = Calvelix.ServiceContracts;

namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionPauseCountdownChangedMapper
    : VpnEventMapper<VpnConnectionPauseCountdownChanged, Contracts.PauseVpn.PauseVpnCountdownUpdated>
{
    protected override Contracts.PauseVpn.PauseVpnCountdownUpdated MapInternal(
        VpnConnectionPauseCountdownChanged @event)
    {
        // TotalSeconds is fractional: a remaining time of 1.5 minutes gives 90, and 500 ms gives
        // 0.5.
        return new Contracts.PauseVpn.PauseVpnCountdownUpdated()
        {
            CountdownInSeconds = @event.RemainingTime.TotalSeconds
        };
    }
}
