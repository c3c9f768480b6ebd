/*
 * Converts the internal resuming-soon event into its contract message, copying ResumingIn
 * unchanged so the outgoing value matches the source event.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionResumingSoonMapper : Messaging.EventMapper<NetProtectionResumingSoon, Contracts.NetProtection.Events.NetProtectionResumingSoon>
{
    protected override Contracts.NetProtection.Events.NetProtectionResumingSoon MapInternal(NetProtectionResumingSoon @event) =>
        new()
        {
            ResumingIn = @event.ResumingIn
        };
}
