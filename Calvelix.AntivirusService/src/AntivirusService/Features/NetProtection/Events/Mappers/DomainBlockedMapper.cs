/*
 * Converts an internal DomainBlocked event into the contract DomainBlocked message by copying the
 * domain, process id and process path across unchanged.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class DomainBlockedMapper : Messaging.EventMapper<DomainBlocked, Contracts.NetProtection.Events.DomainBlocked>
{
    protected override Contracts.NetProtection.Events.DomainBlocked MapInternal(DomainBlocked @event) =>
        new()
        {
            Domain = @event.Domain,
            ProcessId = @event.ProcessId,
            ProcessPath = @event.ProcessPath
        };
}
