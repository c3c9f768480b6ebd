/*
 * Converts the internal two-factor-required event into the contract event and copies Purpose
 * unchanged, the only field passed on. The bare type name is the service's own event, and the
 * ServiceContracts alias names the outgoing one.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class TwoFactorAuthenticationRequiredMapper :
    Messaging.VpnEventMapper<TwoFactorAuthenticationRequired, ServiceContracts.TwoFactorAuthenticationRequired>
{
    protected override ServiceContracts.TwoFactorAuthenticationRequired MapInternal(TwoFactorAuthenticationRequired @event)
    {
        return new ServiceContracts.TwoFactorAuthenticationRequired
        {
            Purpose = @event.Purpose
        };
    }
}
