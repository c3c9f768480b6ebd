/*
 * A MediatR command whose Duration the command handler passes to the connector's Pause.
 */
using MediatR;

namespace Calvelix.Service.Features.VpnConnection.Commands;

public record PauseCommand : IRequest
{
    public required TimeSpan Duration { get; init; }
}
