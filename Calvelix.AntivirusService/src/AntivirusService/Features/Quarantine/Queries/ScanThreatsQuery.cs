/*
 * MediatR request, keyed by a scan number, whose response is a Threat array.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries;

public record ScanThreatsQuery : IRequest<Threat[]>
{
    /// <summary>
    /// Required, so every initializer must set it.
    /// </summary>
    public required int ScanId { get; init; }
}
