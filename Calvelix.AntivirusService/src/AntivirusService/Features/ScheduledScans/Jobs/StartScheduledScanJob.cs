/*
 * Runs as a Quartz job that starts one scheduled scan when its trigger fires. It reads the scan id
 * from the job data, loads that scan from the repository and compares its DelayedUntil with the
 * current UTC time. If the delay has not passed, it logs and stops; otherwise it sends a
 * StartScheduledScanCommand naming that single scan.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quartz;
using MediatR;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Jobs.Data;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.Utilities.Scheduling.QuartzScheduler;
using Calvelix.Utilities.Timing;
using NLog;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Jobs;

public sealed class StartScheduledScanJob(
    IScheduledScanRepository scheduledScanRepository,
    ITimeProvider timeProvider,
    IMediator mediator) : IJob<StartScheduledScanJobData>, IDisposable
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IScheduledScanRepository _scheduledScanRepository = scheduledScanRepository;
    private readonly ITimeProvider _timeProvider = timeProvider;
    private readonly IMediator _mediator = mediator;

    public async Task Execute(IJobExecutionContext context)
    {
        // Cancellation is checked only here, before any work; the repository call and the command
        // are not given the token.
        if (context.CancellationToken.IsCancellationRequested)
        {
            return;
        }

        // If job data is missing or unreadable, the run ends without starting a scan or writing a
        // log.
        if (!context.TryGetJobData(out StartScheduledScanJobData data))
        {
            return;
        }

        var scheduledScan = await _scheduledScanRepository.GetScheduledScan(data.Id);
        // Example: with DelayedUntil at 10:30 UTC, a trigger at 10:00 is skipped, while a trigger
        // at 10:30 or later goes on to start the scan.
        if (scheduledScan.DelayedUntil > _timeProvider.NowUtc())
        {
            _logger.Info($"Skipping scheduled scan start for {scheduledScan.Id} because it is delayed until {scheduledScan.DelayedUntil}");
            return;
        }

        await _mediator.Send(new StartScheduledScanCommand
        {
            ScansDetails = new List<ScanDetails>
            {
                new()
                {
                    Id = data.Id,
                    IsMissed = false,
                    ScanType = scheduledScan.Type.ToExternal()
                }
            }
        });
    }

    /// <summary>
    /// Empty, because the job holds nothing that needs releasing.
    /// </summary>
    public void Dispose()
    {
    }
}
