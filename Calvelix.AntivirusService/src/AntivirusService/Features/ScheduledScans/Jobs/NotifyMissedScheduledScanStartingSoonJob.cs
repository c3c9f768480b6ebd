/*
 * Runs as a scheduled job that adds the configured starting-notification interval to the current
 * UTC time and passes that threshold to the missed-scan provider. It then publishes one
 * ScheduledScanStartingSoon event for each scan returned, with IsMissed set to true. The job never
 * reads its job data, and it does nothing if cancellation was already requested when it starts.
 */
using Quartz;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.AntivirusService.Features.ScheduledScans.Options;
using Calvelix.AntivirusService.Features.ScheduledScans.Providers;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs
{
    // Required to be public for Quartz scheduling
    public class NotifyMissedScheduledScanStartingSoonJob : IJob<NotifyMissedScheduledScanStartingSoonJobData>
    {
        private readonly IEventAggregator _eventAggregator;

        private readonly IMissedScheduledScanProvider _missedScheduledScanProvider;

        private readonly ScheduledScanOptions _scheduledScanOptions;

        private readonly ITimeProvider _timeProvider;

        public NotifyMissedScheduledScanStartingSoonJob(
            IEventAggregator eventAggregator,
            IMissedScheduledScanProvider missedScheduledScanProvider,
            ITimeProvider timeProvider,
            ScheduledScanOptions scheduledScanOptions)
        {
            _eventAggregator = eventAggregator;
            _missedScheduledScanProvider = missedScheduledScanProvider;
            _timeProvider = timeProvider;
            _scheduledScanOptions = scheduledScanOptions;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            // Cancellation is checked only here, so a cancel that arrives later does not stop the
            // lookup or the publishing loop.
            if (context.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            var now = _timeProvider.NowUtc();
            // For example, at 10:00 UTC with a 5-minute interval, the threshold passed to the
            // provider is 10:05 UTC.
            var futureScanThreshold = now.Add(_scheduledScanOptions.ScheduledScanStartingNotificationInterval);

            var missedScans = await _missedScheduledScanProvider.GetMissedScheduledScans(futureScanThreshold);

            // Events are published one at a time, and each publish is awaited before the next; an
            // empty result publishes nothing.
            foreach (var missedScan in missedScans)
            {
                await _eventAggregator.PublishAsync(new ScheduledScanStartingSoon
                {
                    Id = missedScan.Id,
                    Type = missedScan.ScanType,
                    IsMissed = true
                });
            }
        }

        public void Dispose()
        {
            // do nothing, but needed for interface
        }
    }
}
