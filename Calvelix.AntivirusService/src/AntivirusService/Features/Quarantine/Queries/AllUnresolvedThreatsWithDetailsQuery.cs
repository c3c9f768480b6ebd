/*
 * MediatR request without parameters, whose declared response is a ThreatQueryModel list.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries;

public record AllUnresolvedThreatsWithDetailsQuery : IRequest<List<ThreatQueryModel>>;
