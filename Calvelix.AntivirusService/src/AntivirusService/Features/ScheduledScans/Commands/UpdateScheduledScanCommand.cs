/*
 * MediatR request with no response carrying a new scan type, weekdays and time for the scheduled
 * scan chosen by Id; every member is required.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record UpdateScheduledScanCommand : IRequest
{
    public required int         Id     { get; init; }
    public required ScanType    Type   { get; init; }
    /// <summary>
    /// As an array, Days makes record equality compare references, not contents.
    /// </summary>
    public required DayOfWeek[] Days   { get; init; }
    public required int         Hour   { get; init; }
    public required int         Minute { get; init; }
}
