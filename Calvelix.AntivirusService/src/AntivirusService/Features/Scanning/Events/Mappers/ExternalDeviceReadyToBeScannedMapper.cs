/*
 * Maps the ready-to-scan device event onto its contract counterpart, copying the device path and
 * name into a new contract object.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class ExternalDeviceReadyToBeScannedMapper : EventMapper<ExternalDeviceReadyToBeScanned, Contracts.Scanning.Events.ExternalDeviceReadyToBeScanned>
{
    /// <summary>
    /// Both fields are copied as they are, and no value is checked or changed.
    /// </summary>
    protected override Contracts.Scanning.Events.ExternalDeviceReadyToBeScanned MapInternal(ExternalDeviceReadyToBeScanned @event)
    {
        return new Contracts.Scanning.Events.ExternalDeviceReadyToBeScanned
        {
            DevicePath = @event.DevicePath,
            DeviceName = @event.DeviceName
        };
    }
}
