/*
 * Converts the internal two-factor-changed event into its contract form by copying IsProtected,
 * the only field set. The unqualified source type resolves to the service's own Events namespace,
 * and the alias resolves to the contract one.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class TwoFactorAuthenticationChangedMapper :
    Messaging.VpnEventMapper<TwoFactorAuthenticationChanged, ServiceContracts.TwoFactorAuthenticationChanged>
{
    protected override ServiceContracts.TwoFactorAuthenticationChanged MapInternal(TwoFactorAuthenticationChanged @event)
    {
        return new ServiceContracts.TwoFactorAuthenticationChanged
        {
            IsProtected = @event.IsProtected
        };
    }
}
