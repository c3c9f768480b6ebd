/*
 * Identity mapper: PauseVpnCountdownUpdated events pass to hub clients as the same object,
 * unconverted.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Service.Messaging.Mappers;

public class PauseVpnCountdownMapper : VpnEventMapper<PauseVpnCountdownUpdated, PauseVpnCountdownUpdated>
{
    protected override PauseVpnCountdownUpdated MapInternal(PauseVpnCountdownUpdated @event)
    {
        return @event;
    }
}
