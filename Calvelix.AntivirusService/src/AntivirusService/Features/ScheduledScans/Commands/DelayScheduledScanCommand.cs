/*
 * MediatR request with no response to postpone the scheduled scan with the given Id by Delay.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record DelayScheduledScanCommand : IRequest
{
    public required int Id { get; init; }

    public required TimeSpan Delay { get; init; }
}
