/*
 * Maps the internal percentage-changed event to the contract event, copying the connection id and
 * the percentage value.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionPercentageChangedMapper
    : VpnEventMapper<VpnConnectionPercentageChanged, ServiceContracts.VpnConnection.Events.VpnConnectionPercentageChanged>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionPercentageChanged MapInternal(
        VpnConnectionPercentageChanged @event)
    {
        // The percentage is copied as is; no clamping to a 0 to 100 range happens here.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionPercentageChanged
        {
            ConnectionId = @event.ConnectionId,
            Percentage = @event.Percentage
        };
    }
}
