/*
 * Identity mapper that passes PauseStateChanged events to hub clients unchanged.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Service.Messaging.Mappers;

public class PauseVpnStateMapper : VpnEventMapper<PauseStateChanged, PauseStateChanged>
{
    protected override PauseStateChanged MapInternal(PauseStateChanged @event)
    {
        return @event;
    }
}
