/*
 * Passes WireGuard error events through unchanged, because the incoming and outgoing event types
 * are identical.
 */
using Calvelix.ServiceContracts.VPN.Wireguard.Models;

namespace Calvelix.Service.Messaging.Mappers;

public class WireguardErrorOccurredMapper : VpnEventMapper<WireguardErrorOccurredArgs, WireguardErrorOccurredArgs>
{
    protected override WireguardErrorOccurredArgs MapInternal(WireguardErrorOccurredArgs @event)
    {
        return @event;
    }
}
