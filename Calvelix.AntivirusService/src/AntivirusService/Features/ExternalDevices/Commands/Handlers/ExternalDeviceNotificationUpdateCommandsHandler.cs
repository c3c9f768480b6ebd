/*
 * Handles the commands that turn external device notification on or off. Each command first runs
 * UpdateStatus, which saves the setting, applies it through the device configurator and publishes
 * a status-changed event. Only after that does the command start or stop the device event watcher.
 * A failure in any of those three steps is logged and rethrown, so the watcher is left as it was
 * and the caller sees the exception.
 */
using MediatR;
using NLog;
using TelleRen.Core.Contracts.ExternalDevices;
using TelleRen.Persistence.Contracts.ExternalDevices;
using Calvelix.AntivirusService.Features.ExternalDevices.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Commands.Handlers;

public class ExternalDeviceNotificationUpdateCommandsHandler :
    IRequestHandler<TurnOnExternalDeviceNotificationCommand>,
    IRequestHandler<TurnOffExternalDeviceNotificationCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IExternalDeviceConfigurator _externalDeviceConfigurator;
    private readonly IExternalDeviceScanSettingsRepository _settingsRepository;
    private readonly IExternalDeviceEventWatcher _externalDeviceEventWatcher;
    private readonly IEventAggregator _eventAggregator;

    public ExternalDeviceNotificationUpdateCommandsHandler(
        IExternalDeviceConfigurator externalDeviceConfigurator,
        IExternalDeviceScanSettingsRepository settingsRepository,
        IEventAggregator eventAggregator,
        IExternalDeviceEventWatcher externalDeviceEventWatcher)
    {
        _externalDeviceConfigurator = externalDeviceConfigurator;
        _settingsRepository = settingsRepository;
        _eventAggregator = eventAggregator;
        _externalDeviceEventWatcher = externalDeviceEventWatcher;
    }

    public async Task Handle(TurnOffExternalDeviceNotificationCommand request, CancellationToken cancellationToken)
    {
        await UpdateStatus(false);
        _externalDeviceEventWatcher.StopWatching();
    }

    public async Task Handle(TurnOnExternalDeviceNotificationCommand request, CancellationToken cancellationToken)
    {
        await UpdateStatus(true);
        _externalDeviceEventWatcher.StartWatching();
    }

    /// <summary>
    /// The steps run in order with no rollback: if saving succeeds but configuring fails, the saved
    /// value stays changed and no event is published.
    /// </summary>
    private async Task UpdateStatus(bool isOn)
    {
        try
        {
            await _settingsRepository.SaveShouldTurnOnExternalDeviceNotificationOnStartUp(isOn);
            await _externalDeviceConfigurator.ConfigureExternalDeviceNotification(isOn);
            await NotifyStatusChanged(isOn);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Error occured while updating external device notification status");
            throw;
        }
    }

    private async Task NotifyStatusChanged(bool isOn)
    {
        // Subscribers receive the new state in IsOn, and the publish is awaited, so UpdateStatus
        // completes only after the task from PublishAsync does.
        await _eventAggregator.PublishAsync(new ExternalDeviceNotificationStatusChanged
            { IsOn = isOn });
    }
}
