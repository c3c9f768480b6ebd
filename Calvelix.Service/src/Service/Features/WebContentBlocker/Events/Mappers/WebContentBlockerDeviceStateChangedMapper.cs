/*
 * Converts the internal device-state-changed event into its contract form by assigning State
 * directly, so the two State types must be compatible. The unqualified source type is the
 * service's own event, and the alias names the contract one.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerDeviceStateChangedMapper :
    Messaging.VpnEventMapper<WebContentBlockerDeviceStateChanged,
        ServiceContracts.WebContentBlockerDeviceStateChanged>
{
    protected override ServiceContracts.WebContentBlockerDeviceStateChanged MapInternal(
        WebContentBlockerDeviceStateChanged @event)
    {
        return new ServiceContracts.WebContentBlockerDeviceStateChanged
        {
            State = @event.State
        };
    }
}
