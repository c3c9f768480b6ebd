/*
 * MediatR request carrying one required scan Id; its handler returns a ScheduledScanModel.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Queries;

public record GetScheduledScanQuery : IRequest<ScheduledScanModel>
{
    public required int Id { get; init; }
}
