/*
 * Converts the internal device-name-updated event into its contract form by copying DeviceName and
 * IsBackgroundRefresh unchanged. No other field is set. The bare source type name resolves to the
 * service's own Events namespace, and the ServiceContracts alias points to the contract type.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerDeviceNameUpdatedMapper :
    Messaging.VpnEventMapper<WebContentBlockerDeviceNameUpdated, ServiceContracts.WebContentBlockerDeviceNameUpdated>
{
    protected override ServiceContracts.WebContentBlockerDeviceNameUpdated MapInternal(WebContentBlockerDeviceNameUpdated @event)
    {
        return new ServiceContracts.WebContentBlockerDeviceNameUpdated
        {
            DeviceName = @event.DeviceName,
            IsBackgroundRefresh = @event.IsBackgroundRefresh
        };
    }
}
