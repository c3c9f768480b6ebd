/*
 * MediatR request carrying an array of scan exclusions to set; the request returns no value.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands;

public record SetScanExclusionsCommand : IRequest
{
    public required ScanExclusion[] Exclusions { get; init; }
}
