/*
 * Maps the internal invalid-two-factor-code event to its contract form. The source carries nothing
 * that is copied, so the result is always a fresh empty contract instance of the same name.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class TwoFactorAuthenticationInvalidCodeMapper :
    Messaging.VpnEventMapper<TwoFactorAuthenticationInvalidCode, ServiceContracts.TwoFactorAuthenticationInvalidCode>
{
    protected override ServiceContracts.TwoFactorAuthenticationInvalidCode MapInternal(TwoFactorAuthenticationInvalidCode @event)
    {
        return new ServiceContracts.TwoFactorAuthenticationInvalidCode();
    }
}
