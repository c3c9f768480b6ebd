/*
 * A MediatR request answered with a bool; both required properties must be set when the request is
 * created.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries;

public record IsWebExclusionAddedQuery : IRequest<bool>
{
    public required string Address { get; init; }
    public required WebExclusionType ExclusionType { get; init; }
}
