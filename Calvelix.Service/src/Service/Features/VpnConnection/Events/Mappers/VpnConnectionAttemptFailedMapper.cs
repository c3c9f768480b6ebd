/*
 * Copies a failed connection attempt from the internal event into its contract counterpart, so the
 * connection id, protocol, location, error details and the attempt's position in the sequence
 * reach the contract side.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class VpnConnectionAttemptFailedMapper
    : VpnEventMapper<VpnConnectionAttemptFailed, ServiceContracts.VpnConnection.Events.VpnConnectionAttemptFailed>
{
    protected override ServiceContracts.VpnConnection.Events.VpnConnectionAttemptFailed MapInternal(
        VpnConnectionAttemptFailed @event)
    {
        // Every field is copied as is, including IsLastAttempt; none is derived or defaulted here.
        return new ServiceContracts.VpnConnection.Events.VpnConnectionAttemptFailed
        {
            ConnectionId = @event.ConnectionId,
            Protocol = @event.Protocol,
            Location = @event.Location,
            ErrorMessage = @event.ErrorMessage,
            ErrorCode = @event.ErrorCode,
            AttemptNumber = @event.AttemptNumber,
            IsLastAttempt = @event.IsLastAttempt,
        };
    }
}
