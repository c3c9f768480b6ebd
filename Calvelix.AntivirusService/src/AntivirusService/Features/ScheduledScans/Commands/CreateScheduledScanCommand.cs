/*
 * MediatR request with no response describing a new scheduled scan by scan type, weekdays and time
 * of day; every member is required.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record CreateScheduledScanCommand : IRequest
{
    public required ScanType Type { get; init; }

    /// <summary>
    /// As an array, Days makes record equality compare references, not contents.
    /// </summary>
    public required DayOfWeek[] Days { get; init; }

    public required int Hour { get; init; }

    public required int Minute { get; init; }
}
