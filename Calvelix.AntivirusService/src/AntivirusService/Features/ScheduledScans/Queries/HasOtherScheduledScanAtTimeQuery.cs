/*
 * MediatR request carrying a scan Id, an hour, a minute and an array of weekdays; its handler
 * returns a bool.
 */
using System;
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Queries;

public record HasOtherScheduledScanAtTimeQuery : IRequest<bool>
{
    public required int ScheduledScanId { get; init; }

    public required int Hour { get; init; }

    public required int Minute { get; init; }

    public required DayOfWeek[] Days { get; init; }
}
