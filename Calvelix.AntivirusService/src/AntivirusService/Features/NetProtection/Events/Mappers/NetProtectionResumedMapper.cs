/*
 * Produces a fresh, empty contract NetProtectionResumed message for each internal resumed event;
 * nothing is read from the source.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionResumedMapper : Messaging.EventMapper<NetProtectionResumed, Contracts.NetProtection.Events.NetProtectionResumed>
{
    protected override Contracts.NetProtection.Events.NetProtectionResumed MapInternal(NetProtectionResumed @event) =>
        new();
}
