/*
 * MediatR request with no response that selects one scheduled scan by its required Id.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record TurnOnScheduledScanCommand : IRequest
{
    public required int Id { get; init; }
}
