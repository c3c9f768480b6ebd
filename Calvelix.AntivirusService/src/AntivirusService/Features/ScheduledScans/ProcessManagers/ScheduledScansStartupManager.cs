/*
 * Turns all scheduled scans on or off from the stored startup setting, both when scheduled scans
 * finish initializing and whenever that setting changes. The choice is sent as one MediatR command
 * through ISender.
 */
using MediatR;
using NLog;
using Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;

public class ScheduledScansStartupManager :
    IHandle<ScheduledScansInitialized>,
    IHandle<ScheduleScanStartUpConfigurationChanged>
{
    /// <summary>
    /// A single static logger is shared by every instance of this class.
    /// </summary>
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IScheduledScansSettingsRepository _scheduledScansSettingsRepository;
    private readonly ISender _requestSender;

    public ScheduledScansStartupManager(
        IScheduledScansSettingsRepository scheduledScansSettingsRepository,
        ISender requestSender,
        IEventAggregator eventAggregator)
    {
        _scheduledScansSettingsRepository = scheduledScansSettingsRepository;
        _requestSender = requestSender;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(ScheduledScansInitialized message, CancellationToken cancellationToken)
    {
        await UpdateScheduledScansStatus();
    }

    public async Task HandleAsync(ScheduleScanStartUpConfigurationChanged message, CancellationToken cancellationToken)
    {
        await UpdateScheduledScansStatus();
    }

    private async Task UpdateScheduledScansStatus()
    {
        var shouldEnableScheduledScansOnStartup = await _scheduledScansSettingsRepository.GetShouldEnableScheduledScansOnStartup();

        // A null setting means no preference is stored, so no command is sent and the scans keep
        // their current state.
        if (shouldEnableScheduledScansOnStartup is null) return;

        _logger.Trace($"Should start scheduled scans on startup: {shouldEnableScheduledScansOnStartup.Value}");

        // True selects TurnOnAllScheduledScansCommand and false selects
        // TurnOffAllScheduledScansCommand; typing both as IRequest lets one Send call handle
        // either.
        IRequest command = shouldEnableScheduledScansOnStartup.Value
            ? new TurnOnAllScheduledScansCommand()
            : new TurnOffAllScheduledScansCommand();

        await _requestSender.Send(command);
    }
}
