/*
 * IEvent record for one network check: its start and finish times and the availability result.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionNetworkChecked : IEvent
{
    public required DateTimeOffset StartedAt { get; init; }

    public required DateTimeOffset FinishedAt { get; init; }

    public required bool IsAvailable { get; init; }
}
