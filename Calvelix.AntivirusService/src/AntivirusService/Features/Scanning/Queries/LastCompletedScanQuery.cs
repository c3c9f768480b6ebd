/*
 * MediatR request answered with a Scan; the object initializer must set ScanType.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;

public record LastCompletedScanQuery : IRequest<Scan>
{
    public required ScanType ScanType { get; init; }
}
