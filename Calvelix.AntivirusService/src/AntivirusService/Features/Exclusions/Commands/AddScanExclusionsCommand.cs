using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands;

/// <summary>
/// Adds several scan exclusions in one request rather than one per call.
/// </summary>
public record AddScanExclusionsCommand : IRequest
{
    public required ScanExclusion[] ExclusionsToAdd { get; init; }
}
