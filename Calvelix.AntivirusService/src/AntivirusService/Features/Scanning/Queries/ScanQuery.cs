/*
 * MediatR request answered with a Scan; the object initializer must set Id.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;

public record ScanQuery : IRequest<Scan>
{
    public required int Id { get; init; }
}
