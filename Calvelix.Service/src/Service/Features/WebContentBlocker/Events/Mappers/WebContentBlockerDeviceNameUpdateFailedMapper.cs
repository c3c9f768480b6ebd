/*
 * Maps the internal device-name-update-failed event to the contract event. Nothing from the source
 * is copied, and a new empty contract instance is returned. The ServiceContracts alias names the
 * outgoing type, and the bare name names the internal one.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerDeviceNameUpdateFailedMapper :
    Messaging.VpnEventMapper<WebContentBlockerDeviceNameUpdateFailed, ServiceContracts.WebContentBlockerDeviceNameUpdateFailed>
{
    protected override ServiceContracts.WebContentBlockerDeviceNameUpdateFailed MapInternal(
        WebContentBlockerDeviceNameUpdateFailed @event)
    {
        return new ServiceContracts.WebContentBlockerDeviceNameUpdateFailed();
    }
}
