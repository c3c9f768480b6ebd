/*
 * Maps the internal subscription-check result to the contract event, copying the subscription id,
 * name, expiry time and its renewable, valid and upgradable flags.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionSubscriptionCheckedMapper
    : VpnEventMapper<VpnConnectionSubscriptionChecked, ServiceContracts.VpnConnection.Events.VpnConnectionSubscriptionChecked>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionSubscriptionChecked MapInternal(
        VpnConnectionSubscriptionChecked @event)
    {
        // ExpiresAt is passed through without any time-zone conversion, and the three flags are
        // copied independently.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionSubscriptionChecked
        {
            Id = @event.Id,
            Name = @event.Name,
            ExpiresAt = @event.ExpiresAt,
            IsRenewable = @event.IsRenewable,
            IsValid = @event.IsValid,
            IsUpgradable = @event.IsUpgradable
        };
    }
}
