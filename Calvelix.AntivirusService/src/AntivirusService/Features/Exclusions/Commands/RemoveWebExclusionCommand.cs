using MediatR;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands;

/// <summary>
/// Id is the stored record's Id, the value carried on WebExclusionAdded.
/// </summary>
public record RemoveWebExclusionCommand : IRequest
{
    public required int Id { get; init; }
}
