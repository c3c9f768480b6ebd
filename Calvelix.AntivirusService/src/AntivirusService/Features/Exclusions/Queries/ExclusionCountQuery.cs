/*
 * A MediatR request with no fields, answered with an int result.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries;

public record ExclusionCountQuery : IRequest<int>;
