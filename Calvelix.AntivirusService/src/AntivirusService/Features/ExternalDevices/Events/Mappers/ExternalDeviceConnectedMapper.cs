/*
 * Converts the internal device-connected event into the contract event of the same name, copying
 * DevicePath to Path and DeviceName to FriendlyName.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events.Mappers;

public class ExternalDeviceConnectedMapper : EventMapper<ExternalDeviceConnected, Contracts.ExternalDevices.Events.ExternalDeviceConnected>
{
    protected override Contracts.ExternalDevices.Events.ExternalDeviceConnected MapInternal(ExternalDeviceConnected @event) => new()
    {
        Path = @event.DevicePath,
        FriendlyName = @event.DeviceName
    };
}
