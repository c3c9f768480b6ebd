using MediatR;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands;

/// <summary>
/// Scan exclusions are identified by file path, not by a stored Id.
/// </summary>
public record RemoveScanExclusionCommand : IRequest
{
    public required string FilePath { get; init; }
}
