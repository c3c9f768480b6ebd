using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands;

/// <summary>
/// Address is raw input; the handler normalizes it before storing it.
/// </summary>
public record AddWebExclusionCommand : IRequest
{
    public required string Address { get; init; }
    public required WebExclusionType WebExclusionType { get; init; }
    public required bool ShouldNotifyWhenAdded { get; init; }
}
