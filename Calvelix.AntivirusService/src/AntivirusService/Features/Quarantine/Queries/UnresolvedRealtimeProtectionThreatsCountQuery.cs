/*
 * MediatR request without parameters, whose declared response is a long count.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries;

public record UnresolvedRealtimeProtectionThreatsCountQuery : IRequest<long>;
