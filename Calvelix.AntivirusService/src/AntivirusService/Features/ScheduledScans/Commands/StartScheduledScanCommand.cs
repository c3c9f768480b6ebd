/*
 * MediatR request with no response carrying the details of the scans to start, using ScanDetails
 * from the Events namespace.
 */
using MediatR;

using Calvelix.AntivirusService.Features.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record StartScheduledScanCommand : IRequest
{
    public required List<ScanDetails> ScansDetails { get; init; }
}
