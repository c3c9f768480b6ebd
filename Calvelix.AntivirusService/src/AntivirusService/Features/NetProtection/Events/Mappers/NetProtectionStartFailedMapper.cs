/*
 * Maps the internal start-failure event to the contract NetProtectionStartFailed message, passing
 * Reason through unchanged, the same way the initialization-failure mapper handles its event.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionStartFailedMapper : Messaging.EventMapper<NetProtectionStartFailed, Contracts.NetProtection.Events.NetProtectionStartFailed>
{
    protected override Contracts.NetProtection.Events.NetProtectionStartFailed MapInternal(NetProtectionStartFailed @event) =>
        new()
        {
            Reason = @event.Reason
        };
}
