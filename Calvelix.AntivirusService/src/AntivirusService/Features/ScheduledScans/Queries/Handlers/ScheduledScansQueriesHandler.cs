/*
 * Answers five read-only MediatR queries about scan schedules. They cover whether all schedules
 * are disabled, a single lookup, a full listing, a clash check for the same time and days, and the
 * next fire time. Each handler reads from the repository and converts records with
 * ScheduledScanModelMapper. The only exception is the next-time query, which passes the record to
 * the time provider.
 */
using MediatR;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;
using Calvelix.AntivirusService.Features.ScheduledScans.Providers;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Queries.Handlers;

public class ScheduledScansQueriesHandler : 
    IRequestHandler<HasOtherScheduledScanAtTimeQuery, bool>,
    IRequestHandler<AreAllScheduledScansDisabledQuery, bool>,
    IRequestHandler<GetScheduledScanQuery, ScheduledScanModel?>,
    IRequestHandler<GetScheduledScansQuery, GetScheduledScansResponse>,
    IRequestHandler<NextScheduleTimeQuery, DateTimeOffset?>
{
    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly IScheduledScanTimeProvider _scheduledScanTimeProvider;

    public ScheduledScansQueriesHandler(
        IScheduledScanRepository scheduledScanRepository,
        IScheduledScanTimeProvider scheduledScanTimeProvider)
    {
        _scheduledScanRepository = scheduledScanRepository;
        _scheduledScanTimeProvider = scheduledScanTimeProvider;
    }

    /// <summary>
    /// True whenever the repository returns no enabled schedules, including when no schedules exist
    /// at all.
    /// </summary>
    public async Task<bool> Handle(AreAllScheduledScansDisabledQuery request, CancellationToken cancellationToken)
    {
        var enabledSchedules = await _scheduledScanRepository.GetEnabledScheduledScans();

        return !enabledSchedules.Any();
    }

    /// <summary>
    /// Returns null when the id is unknown; otherwise it returns the mapped external model.
    /// </summary>
    public async Task<ScheduledScanModel?> Handle(GetScheduledScanQuery request, CancellationToken cancellationToken)
    {
        var scanSchedule = await _scheduledScanRepository.GetScheduledScan(request.Id);

        return scanSchedule != null ? ScheduledScanModelMapper.ToExternal(scanSchedule) : null;
    }

    /// <summary>
    /// Maps every stored schedule, in repository order, into the response array.
    /// </summary>
    public async Task<GetScheduledScansResponse> Handle(GetScheduledScansQuery request, CancellationToken cancellationToken)
    {
        var scheduledScans = await _scheduledScanRepository.GetScheduledScans();

        var response = new GetScheduledScansResponse()
        {
            ScheduledScans = scheduledScans
                .Select(s =>
                {
                    return ScheduledScanModelMapper.ToExternal(s);
                }).ToArray()
        };

        return response;
    }

    /// <summary>
    /// The repository narrows the search to the same hour and minute. Schedules whose day set
    /// equals the requested days are then checked for any id other than the one being edited.
    /// Excluding that id means a schedule never clashes with itself. For example, Mon,Wed stored
    /// under another id clashes with a request for Wed,Mon.
    /// </summary>
    public async Task<bool> Handle(HasOtherScheduledScanAtTimeQuery request, CancellationToken cancellationToken)
    {
        var scanSchedules = await _scheduledScanRepository.GetScheduledScans(request.Hour, request.Minute);

        return scanSchedules
            .Where(s => AreEquivalent(ScheduledScanModelMapper.ParseDaysOfWeek(s.Days), request.Days))
            .Any(s => s.Id != request.ScheduledScanId);
    }
    
    /// <summary>
    /// Set equality ignores order and duplicates, so [Mon, Mon] equals [Mon] and [Mon, Wed] equals
    /// [Wed, Mon].
    /// </summary>
    private static bool AreEquivalent<T>(IEnumerable<T> sequence1, IEnumerable<T> sequence2)
    {
        return new HashSet<T>(sequence1).SetEquals(sequence2);
    }
    
    /// <summary>
    /// Loads the schedule by id, and the time provider measures the next fire time from the current
    /// UTC time.
    /// </summary>
    public async Task<DateTimeOffset?> Handle(NextScheduleTimeQuery request, CancellationToken cancellationToken)
    {
        var scanSchedule = await _scheduledScanRepository.GetScheduledScan(request.ScheduledScanId);

        return _scheduledScanTimeProvider.GetNextScheduleTime(scanSchedule);
    }
}
