/*
 * MediatR request without parameters, whose declared response is one Threat.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries;

public record LatestRealtimeProtectionThreatQuery : IRequest<Threat>;
