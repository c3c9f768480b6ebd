/*
 * Turns the internal external-device notification status event into the same-named contract event
 * used by messaging.
 */
using SharkAvExternalEvents = Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events.Mappers;

public class ExternalDeviceNotificationStatusChangedMapper : EventMapper<ExternalDeviceNotificationStatusChanged, SharkAvExternalEvents.ExternalDeviceNotificationStatusChanged>
{
    /// <summary>
    /// Only IsOn is copied, so the contract event carries just the on/off state.
    /// </summary>
    protected override SharkAvExternalEvents.ExternalDeviceNotificationStatusChanged MapInternal(ExternalDeviceNotificationStatusChanged @event) => new SharkAvExternalEvents.ExternalDeviceNotificationStatusChanged() { IsOn = @event.IsOn };
}
