/*
 * Runs as a scheduled job that asks the missed-scan provider for missed scheduled scans, calling
 * it without a threshold. Each result becomes a ScanDetails entry with IsMissed true, and all of
 * them are sent together in a single StartScheduledScanCommand through MediatR. No command is sent
 * when nothing was missed. Like the other jobs, it only checks cancellation before starting.
 */
using Quartz;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using Calvelix.AntivirusService.Features.ScheduledScans.Providers;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs
{
    // Required to be public for Quartz scheduling
    // ReSharper disable once ClassNeverInstantiated.Global
    public class StartMissedScheduledScansJob : IJob<StartMissedScheduledScansJobData>
    {
        private readonly IMissedScheduledScanProvider _missedScheduledScanProvider;
        private readonly IMediator _mediator;

        public StartMissedScheduledScansJob(IMissedScheduledScanProvider missedScheduledScanProvider, IMediator mediator)
        {
            _missedScheduledScanProvider = missedScheduledScanProvider;
            _mediator = mediator;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            if (context.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            var missedScans = await _missedScheduledScanProvider.GetMissedScheduledScans();

            // ToList materializes the mapping once, so the emptiness check and the command share
            // the same entries without enumerating the provider's result twice.
            var scanDetails = missedScans
                .Select(s => new ScanDetails
                {
                    Id = s.Id,
                    IsMissed = true,
                    ScanType = s.ScanType
                })
                .ToList();

            // This guard keeps an empty scan list from ever reaching the command handler.
            if (scanDetails.Any())
            {
                await _mediator.Send(new StartScheduledScanCommand
                {
                    ScansDetails = scanDetails
                });
            }
        }

        public void Dispose()
        {
            // do nothing, but needed for interface
        }
    }
}
