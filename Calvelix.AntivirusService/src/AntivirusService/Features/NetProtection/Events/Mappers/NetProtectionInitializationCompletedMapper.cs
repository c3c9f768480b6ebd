/*
 * Maps the internal initialization-completed event to a new, empty contract message; nothing is
 * read from the source event, so every call yields a fresh instance.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionInitializationCompletedMapper : Messaging.EventMapper<NetProtectionInitializationCompleted, Contracts.NetProtection.Events.NetProtectionInitializationCompleted>
{
    protected override Contracts.NetProtection.Events.NetProtectionInitializationCompleted MapInternal(NetProtectionInitializationCompleted @event) =>
        new();
}
