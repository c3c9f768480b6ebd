/*
 * Maps an internal connection-attempt event to the contract event, carrying the attempt number,
 * total attempt count, protocol and retry reason for one connection id.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionAttemptedMapper
    : VpnEventMapper<VpnConnectionAttempted, ServiceContracts.VpnConnection.Events.VpnConnectionAttempted>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionAttempted MapInternal(
        VpnConnectionAttempted @event)
    {
        // No check relates AttemptNr to TotalAttemptCount here; both values pass through exactly
        // as given.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionAttempted
        {
            ConnectionId = @event.ConnectionId,
            AttemptNr = @event.AttemptNr,
            TotalAttemptCount = @event.TotalAttemptCount,
            Protocol = @event.Protocol,
            RetryReason = @event.RetryReason,
        };
    }
}
