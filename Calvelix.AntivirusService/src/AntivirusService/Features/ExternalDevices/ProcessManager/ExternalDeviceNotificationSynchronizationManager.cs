/*
 * On every antivirus engine connection, re-applies the stored external-device notification
 * preference. It reads whether notifications should be on at startup, passes that to the
 * configurator, then starts or stops the device event watcher to match. The Subscribe call in the
 * constructor is what registers this handler with the event aggregator.
 */
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.Messaging;
using TelleRen.Core.Contracts.ExternalDevices;
using TelleRen.Persistence.Contracts.ExternalDevices;

namespace Calvelix.AntivirusService.Features.ExternalDevices.ProcessManager;

public class ExternalDeviceNotificationSynchronizationManager :
    IHandle<AntivirusEngineConnected>
{
    private readonly IExternalDeviceConfigurator _externalDeviceConfigurator;
    private readonly IExternalDeviceScanSettingsRepository _settingsRepository;
    private readonly IExternalDeviceEventWatcher _externalDeviceEventWatcher;

    public ExternalDeviceNotificationSynchronizationManager(
        IExternalDeviceConfigurator externalDeviceConfigurator, 
        IExternalDeviceScanSettingsRepository settingsRepository,
        IEventAggregator eventAggregator,
        IExternalDeviceEventWatcher externalDeviceEventWatcher
       )
    {
        _externalDeviceConfigurator = externalDeviceConfigurator;
        _settingsRepository = settingsRepository;
        _externalDeviceEventWatcher = externalDeviceEventWatcher;
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        var shouldNotify = await _settingsRepository.ShouldTurnOnExternalDeviceNotificationOnStartUp();
        // The configurator is set before the watcher changes state, and StopWatching is called
        // explicitly in the off case, so the watcher follows the stored setting on every
        // connection, not just the first.
        await _externalDeviceConfigurator.ConfigureExternalDeviceNotification(shouldNotify);
        if (shouldNotify)
        {
            _externalDeviceEventWatcher.StartWatching();
            return;
        }
        _externalDeviceEventWatcher.StopWatching();
    }
}
