/*
 * Postpones a scheduled scan in response to a DelayScheduledScanCommand. The handler loads the
 * scan, works out a new delayed-until time, stores it, and then publishes a ScheduledScanDelayed
 * event. The new time is the requested delay added to one of three bases. A missed scan uses now.
 * A scan already delayed into the future uses that existing delay. Any other scan uses today's
 * planned time.
 */
using MediatR;

using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands.Handlers;

public class ScheduledScanDelayCommandHandler : IRequestHandler<DelayScheduledScanCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly IEventAggregator _eventAggregator;
    private readonly Providers.IMissedScheduledScanProvider _missedScheduledScanProvider;

    public ScheduledScanDelayCommandHandler(
        IScheduledScanRepository scheduledScanRepository,
        ITimeProvider timeProvider,
        Providers.IMissedScheduledScanProvider missedScheduledScanProvider,
        IEventAggregator eventAggregator)
    {
        _scheduledScanRepository = scheduledScanRepository;
        _timeProvider = timeProvider;
        _eventAggregator = eventAggregator;
        _missedScheduledScanProvider = missedScheduledScanProvider;
    }
    public async Task Handle(DelayScheduledScanCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Delaying scheduled scan {request.Id} for {request.Delay.TotalMinutes}min");
        var scan = await _scheduledScanRepository.GetScheduledScan(request.Id);
        var delayedUntil = GetDelayedUntilDate(scan, request.Delay);
        // The offset is dropped and only the clock part is stored. The computed value is in UTC,
        // so that clock part is a UTC time.
        await _scheduledScanRepository.UpdateDelayedUntil(request.Id, delayedUntil.DateTime);
        // The event is published only after the repository update completes, so subscribers see
        // the value that was stored.
        await PublishScanDelayed(request.Id, delayedUntil);
    }
    
    private DateTimeOffset GetDelayedUntilDate(TelleRen.Persistence.Contracts.ScheduledScans.ScanSchedule scan, TimeSpan delay)
    {
        var now = _timeProvider.NowUtc();
        // A missed scan restarts from the current time, so the delay counts from now rather than
        // from the schedule.
        if (_missedScheduledScanProvider.IsMissed(scan))
        {
            return now.Add(delay);
        }
        // Delays stack only while the earlier one is still pending. For example, with a delay
        // until 10:00, now at 9:30 and a 15-minute request, the result is 10:15.
        if (scan.DelayedUntil is not null && scan.DelayedUntil > now)
        {
            // The stored value is marked as UTC, so converting it to DateTimeOffset gives a zero
            // offset instead of treating it as local time.
            var d = DateTime.SpecifyKind(scan.DelayedUntil!.Value, DateTimeKind.Utc);
            return d.Add(delay);
        }
        
        // Hour and Minute are local wall-clock time, built on today's local date, then converted to
        // UTC; if today's planned time has passed, the result can still be in the past.
        var local = _timeProvider.Now().Date.Add(new TimeSpan(scan.Hour, scan.Minute, 0));
        var universal = local.ToUniversalTime();

        return universal.Add(delay);
    }
    private async Task PublishScanDelayed(int scanId, DateTimeOffset delayedUntil)
    {
        await _eventAggregator.PublishAsync(new ScheduledScanDelayed()
        {
            Id = scanId,
            DelayedUntil = delayedUntil
        });
    }
}
