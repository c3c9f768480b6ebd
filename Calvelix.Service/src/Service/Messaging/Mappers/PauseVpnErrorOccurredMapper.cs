/*
 * Identity mapper that passes PauseVpnErrorOccurred events to hub clients as the same object.
 */
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Service.Messaging.Mappers;

public class PauseVpnErrorOccurredMapper : VpnEventMapper<PauseVpnErrorOccurred, PauseVpnErrorOccurred>
{
    protected override PauseVpnErrorOccurred MapInternal(PauseVpnErrorOccurred @event)
    {
        return @event;
    }
}
