/*
 * Runs as a scheduled job that starts one scheduled scan named by the Id in its job data. It loads
 * the scan from the repository to get its type and logs the start. It then sends a
 * StartScheduledScanCommand through MediatR that holds a single ScanDetails entry. Unlike the
 * notification job, it does not consult DelayedUntil, so it starts the scan whenever it fires. It
 * returns early only on cancellation or missing job data.
 */
using Quartz;
using System.Collections.Generic;
using System.Threading.Tasks;
using MediatR;
using NLog;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs
{
    public class StartDelayedScanJob : IJob<StartDelayedScanJobData>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IScheduledScanRepository _scheduledScanRepository;

        private readonly IMediator _mediator;

        public StartDelayedScanJob(IScheduledScanRepository scheduledScanRepository, IMediator mediator)
        {
            _scheduledScanRepository = scheduledScanRepository;
            _mediator = mediator;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            if (context.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (!context.TryGetJobData(out StartDelayedScanJobData jobData))
            {
                return;
            }

            // The repository lookup supplies the scan type, which ScanModelMapper converts to the
            // form ScanDetails expects.
            var scheduledScan = await _scheduledScanRepository.GetScheduledScan(jobData.Id);
            _logger.Info($"Starting delayed scheduled scan {scheduledScan.Id} : {scheduledScan.Type}");
            await _mediator.Send(new StartScheduledScanCommand
            {
                ScansDetails = new List<ScanDetails>
                {
                    new ScanDetails
                    {
                        // IsMissed is false because this run comes from a delay, not from a missed
                        // schedule.
                        Id = jobData.Id,
                        IsMissed = false,
                        ScanType = ScanModelMapper.ToExternal(scheduledScan.Type)
                    }
                }
            });
        }

        public void Dispose()
        {
            // do nothing, but needed for interface
        }
    }
}
