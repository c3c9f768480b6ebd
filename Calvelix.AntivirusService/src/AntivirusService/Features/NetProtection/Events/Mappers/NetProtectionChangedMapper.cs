/*
 * Builds the contract NetProtectionChanged message from the internal event; unlike the other event
 * mappers here, it does not copy Status directly but converts it through
 * NetProtectionModelMapper.ToExternal.
 */
using Mappers = Calvelix.AntivirusService.Features.NetProtection.Mappers;
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionChangedMapper : Messaging.EventMapper<NetProtectionChanged, Contracts.NetProtection.Events.NetProtectionChanged>
{
    protected override Contracts.NetProtection.Events.NetProtectionChanged MapInternal(NetProtectionChanged @event) =>
        new()
        {
            Status = Mappers::NetProtectionModelMapper.ToExternal(@event.Status)
        };
}
