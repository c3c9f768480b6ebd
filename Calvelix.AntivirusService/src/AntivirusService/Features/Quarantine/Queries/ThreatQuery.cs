/*
 * MediatR request for one Threat, selected by a number.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries;

public record ThreatQuery : IRequest<Threat>
{
    /// <summary>
    /// Required, so the compiler rejects initializers that omit it.
    /// </summary>
    public required int Id { get; init; }
}
