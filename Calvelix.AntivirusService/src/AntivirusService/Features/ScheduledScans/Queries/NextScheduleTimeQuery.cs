/*
 * MediatR request for one scan Id whose handler may return null instead of a DateTimeOffset.
 */
using System;
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Queries;

public record NextScheduleTimeQuery : IRequest<DateTimeOffset?>
{
    public required int ScheduledScanId { get; init; }
}
