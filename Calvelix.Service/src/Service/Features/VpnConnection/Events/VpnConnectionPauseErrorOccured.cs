/*
 * IEvent record carrying only an error message, with no connection id.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionPauseErrorOccured : IEvent
{
    public required string ErrorMessage { get; init; }
}
