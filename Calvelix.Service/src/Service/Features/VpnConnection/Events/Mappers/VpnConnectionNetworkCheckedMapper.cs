/*
 * Maps the internal network-check event to the contract event, carrying when the check started and
 * finished and whether the network was available; no connection id is included.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionNetworkCheckedMapper
    : VpnEventMapper<VpnConnectionNetworkChecked, ServiceContracts.VpnConnection.Events.VpnConnectionNetworkChecked>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionNetworkChecked MapInternal(
        VpnConnectionNetworkChecked @event)
    {
        return new ServiceContracts.VpnConnection.Events.VpnConnectionNetworkChecked
        {
            StartedAt = @event.StartedAt,
            FinishedAt = @event.FinishedAt,
            IsAvailable = @event.IsAvailable,
        };
    }
}
