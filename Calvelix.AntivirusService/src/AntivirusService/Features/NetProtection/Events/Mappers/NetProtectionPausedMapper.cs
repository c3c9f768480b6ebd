/*
 * Converts the internal paused event to its contract form, carrying PauseTime across unchanged as
 * the only field it sets on the outgoing message.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

public class NetProtectionPausedMapper : Messaging.EventMapper<NetProtectionPaused, Contracts.NetProtection.Events.NetProtectionPaused>
{
    protected override Contracts.NetProtection.Events.NetProtectionPaused MapInternal(NetProtectionPaused @event) =>
        new()
        {
            PauseTime = @event.PauseTime
        };
}
