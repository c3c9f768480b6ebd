/*
 * MediatR request carrying a required integer Id, answered with a ScanStatisticsResponse.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;
public record ScanStatisticsQuery : IRequest<ScanStatisticsResponse>
{
    public required int Id { get; init; }
}
