/*
 * Turns the ExternalDevices feature's disconnect event into the scanning contract event of the
 * same name by overriding MapInternal of EventMapper.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Messaging;
using Calvelix.Messaging;
using ExternalDeviceDisconnected = Calvelix.AntivirusService.Features.ExternalDevices.Events.ExternalDeviceDisconnected;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class ExternalDeviceDisconnectedMapper : EventMapper<ExternalDeviceDisconnected, Contracts.Scanning.Events.ExternalDeviceDisconnected>
{
    /// <summary>
    /// The alias above picks the ExternalDevices source, and only DevicePath is carried over.
    /// </summary>
    protected override Contracts.Scanning.Events.ExternalDeviceDisconnected MapInternal(ExternalDeviceDisconnected @event)
    {
        return new Contracts.Scanning.Events.ExternalDeviceDisconnected
        {
            DevicePath = @event.DevicePath
        };
    }
}
