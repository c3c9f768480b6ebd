/*
 * Converts an internal initialization-failure event to its contract form, passing the Reason value
 * through unchanged so the outgoing message holds the same Reason.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionInitializationFailedMapper : Messaging.EventMapper<NetProtectionInitializationFailed, Contracts.NetProtection.Events.NetProtectionInitializationFailed>
{
    protected override Contracts.NetProtection.Events.NetProtectionInitializationFailed MapInternal(NetProtectionInitializationFailed @event) =>
        new()
        {
            Reason = @event.Reason
        };
}
