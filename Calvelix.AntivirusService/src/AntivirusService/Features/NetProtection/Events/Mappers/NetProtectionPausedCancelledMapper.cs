/*
 * Maps the internal pause-cancelled event to an empty contract message; no fields are copied, so
 * the outgoing message holds no data from the source.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionPausedCancelledMapper : Messaging.EventMapper<NetProtectionPauseCancelled, Contracts.NetProtection.Events.NetProtectionPauseCancelled>
{
    protected override Contracts.NetProtection.Events.NetProtectionPauseCancelled MapInternal(NetProtectionPauseCancelled @event) =>
        new();
}
