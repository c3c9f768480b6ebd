/*
 * Carries a scheduled scan's id and scan type into a Quartz job, which turns each firing into a
 * ScanScheduled event published through the event aggregator.
 */
using System;
using System.Threading.Tasks;
using Quartz;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.ScheduledScans.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.ScheduledScans
{
    /// <summary>
    /// Both values are set once in the constructor and read back when the job fires.
    /// </summary>
    public class ScheduleScanJobData : IJobData
    {
        private readonly int _id;
        private readonly ScanType _scheduledScanType;

        public ScheduleScanJobData(int id, ScanType scheduledScanType)
        {
            _id = id;
            _scheduledScanType = scheduledScanType;
        }

        public int Id => _id;

        public ScanType ScheduledScanType => _scheduledScanType;
    }

    public sealed class ScheduleScanJob : IJob<ScheduleScanJobData>
    {
        private readonly IEventAggregator _eventAggregator;

        public ScheduleScanJob(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            // A firing that is already cancelled, or that has no ScheduleScanJobData attached,
            // returns without publishing anything.
            if (context.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (!context.TryGetJobData(out ScheduleScanJobData jobData))
            {
                return;
            }

            // The event carries the id and type stored with the job, so subscribers can tell which
            // scheduled scan fired.
            await _eventAggregator.PublishAsync(new ScanScheduled(jobData.Id, jobData.ScheduledScanType));
        }

        public void Dispose()
        {
        }
    }
}
