/*
 * Maps the internal two-factor-setup-required event to the contract event of the same name. No
 * field is read from the source, and an empty contract instance is returned. The alias
 * distinguishes the contract type from the internal one.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class TwoFactorAuthenticationSetupRequiredMapper :
    Messaging.VpnEventMapper<TwoFactorAuthenticationSetupRequired, ServiceContracts.TwoFactorAuthenticationSetupRequired>
{
    protected override ServiceContracts.TwoFactorAuthenticationSetupRequired MapInternal(TwoFactorAuthenticationSetupRequired @event)
    {
        return new ServiceContracts.TwoFactorAuthenticationSetupRequired();
    }
}
