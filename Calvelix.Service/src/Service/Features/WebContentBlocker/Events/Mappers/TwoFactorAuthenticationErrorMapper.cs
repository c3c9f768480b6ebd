/*
 * Maps the internal two-factor error event to the contract event. Nothing is read from the source,
 * and a new empty contract instance is returned. The ServiceContracts alias keeps the two
 * same-named types apart.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class TwoFactorAuthenticationErrorMapper :
    Messaging.VpnEventMapper<TwoFactorAuthenticationError, ServiceContracts.TwoFactorAuthenticationError>
{
    protected override ServiceContracts.TwoFactorAuthenticationError MapInternal(TwoFactorAuthenticationError @event)
    {
        return new ServiceContracts.TwoFactorAuthenticationError();
    }
}
