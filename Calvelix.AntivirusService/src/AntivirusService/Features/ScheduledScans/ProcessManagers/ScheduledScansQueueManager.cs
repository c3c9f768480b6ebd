/*
 * Starts the latest scheduled scan through IScheduledScanStarter once the antivirus engine
 * connects and again after a file scan completes. After a completed file scan the start is not
 * done at once but handed to the delayed-start scheduler with AfterScanCompletedScheduleDelay.
 * When a scan that came from a schedule begins, its start time is written back to that schedule in
 * the repository.
 */
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Options;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;

public class ScheduledScansQueueManager :
    IHandle<FileScanCompleted>,
    IHandle<AntivirusEngineConnected>,
    IHandle<ScanInitializationStarted>
{
    private readonly ScheduledScanOptions _options;
    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly IScheduler _delayedStartScheduler;
    private readonly IScheduledScanStarter _scheduledScanStarter;

    public ScheduledScansQueueManager(
        ScheduledScanOptions options,
        IScheduledScanRepository scheduledScanRepository,
        IScheduler delayedStartScheduler,
        IEventAggregator eventAggregator,
        IScheduledScanStarter scheduledScanStarter)
    {
        _scheduledScanStarter = scheduledScanStarter;
        _options = options;
        _scheduledScanRepository = scheduledScanRepository;
        _delayedStartScheduler = delayedStartScheduler;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        await StartLatestScheduledScan();
    }

    public Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        // The handler does not wait for the scan start; it hands StartLatestScheduledScan to the
        // delayed-start scheduler and returns a completed task at once.
        _delayedStartScheduler.ExecuteAfterOrContinueCurrent(
                _options.AfterScanCompletedScheduleDelay,
                StartLatestScheduledScan);
        return Task.CompletedTask;
    }

    public async Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
    {
        // Scans not started from a schedule carry no ScheduleId and leave the repository
        // untouched.
        if (!message.ScheduleId.HasValue) return;

        // The repository records StartedAt as the schedule's last run time and resets its delay in
        // one call.
        await _scheduledScanRepository.UpdateLastTimeScheduledAndResetDelay(
            message.ScheduleId.Value,
            message.StartedAt);
    }

    private async Task StartLatestScheduledScan()
    {
        await _scheduledScanStarter.StartLatestScheduledScan();
    }
}
