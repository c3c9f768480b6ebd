/*
 * Runs as a scheduled job for one scheduled scan named in its job data. It loads that scan from
 * the repository and publishes a ScheduledScanStartingSoon event with IsMissed false. The event is
 * skipped, with only a log line, while the scan's DelayedUntil is still in the future. The job
 * returns silently on early cancellation or when no job data can be read.
 */
using Quartz;
using System.Threading.Tasks;
using NLog;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs
{
    // Required to be public for Quartz scheduling
    public class NotifyScheduledScanStartingSoonJob : IJob<NotifyScheduledScanStartingSoonJobData>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;

        private readonly IScheduledScanRepository _scheduledScanRepository;

        private readonly ITimeProvider _timeProvider;

        public NotifyScheduledScanStartingSoonJob(
            IEventAggregator eventAggregator,
            IScheduledScanRepository scheduledScanRepository,
            ITimeProvider timeProvider)
        {
            _eventAggregator = eventAggregator;
            _scheduledScanRepository = scheduledScanRepository;
            _timeProvider = timeProvider;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            if (context.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Missing job data ends the run with no log and no event.
            if (!context.TryGetJobData(out NotifyScheduledScanStartingSoonJobData jobData))
            {
                return;
            }

            var scheduledScan = await _scheduledScanRepository.GetScheduledScan(jobData.Id);

            // Only a delay strictly after now skips the event. Delayed until 10:05 with now at
            // 10:00 skips, while at 10:05 or later the event is published.
            if (scheduledScan.DelayedUntil != null && scheduledScan.DelayedUntil > _timeProvider.NowUtc())
            {
                _logger.Info($"Skipping notification for {scheduledScan.Id} because it is delayed until {scheduledScan.DelayedUntil}");
                return;
            }

            // Id and Type come from the job data, not from the loaded scan, so the event carries
            // the type stored when the job was scheduled.
            await _eventAggregator.PublishAsync(new ScheduledScanStartingSoon
            {
                Id = jobData.Id,
                Type = jobData.ScheduledScanType,
                IsMissed = false
            });
        }

        public void Dispose()
        {
            // do nothing, but needed for interface
        }
    }
}
