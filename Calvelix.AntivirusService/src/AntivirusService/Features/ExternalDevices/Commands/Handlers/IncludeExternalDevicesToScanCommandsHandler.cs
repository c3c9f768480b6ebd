/*
 * Handles the commands that include external devices in scans or exclude them. Both commands go
 * through UpdateStatus, which saves the flag in the settings repository. It then publishes
 * IncludeExternalDevicesToScanStatusChanged with the same value. No device configuration is
 * applied here.
 */
using MediatR;
using NLog;
using TelleRen.Persistence.Contracts.ExternalDevices;
using Calvelix.AntivirusService.Features.ExternalDevices.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Commands.Handlers;

public class IncludeExternalDevicesToScanCommandsHandler :
    IRequestHandler<IncludeExternalDevicesToScanCommand>,
    IRequestHandler<ExcludeExternalDevicesFromScanCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IExternalDeviceScanSettingsRepository _settingsRepository;
    private readonly IEventAggregator _eventAggregator;

    public IncludeExternalDevicesToScanCommandsHandler(
        IExternalDeviceScanSettingsRepository settingsRepository,
        IEventAggregator eventAggregator)
    {
        _settingsRepository = settingsRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(ExcludeExternalDevicesFromScanCommand request, CancellationToken cancellationToken)
    {
        await UpdateStatus(false);
    }

    public async Task Handle(IncludeExternalDevicesToScanCommand request, CancellationToken cancellationToken)
    {
        await UpdateStatus(true);
    }

    /// <summary>
    /// A failed save skips the event, and the exception is logged and rethrown to the command's
    /// sender. If publishing fails after the save, the new value stays stored.
    /// </summary>
    private async Task UpdateStatus(bool isOn)
    {
        try
        {
            await _settingsRepository.SaveShouldIncludeExternalDevicesToScan(isOn);
            await NotifyStatusChanged(isOn);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Error occured while updating external device include to scans status");
            throw;
        }
    }
    
    private async Task NotifyStatusChanged(bool isOn)
    {
        // IsOn is true for include and false for exclude.
        await _eventAggregator.PublishAsync(new IncludeExternalDevicesToScanStatusChanged
            { IsOn = isOn });
    }
}
