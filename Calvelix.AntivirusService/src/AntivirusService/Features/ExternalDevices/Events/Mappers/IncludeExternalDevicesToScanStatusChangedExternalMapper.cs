/*
 * Maps the internal event for switching external devices into or out of scans to the same-named
 * contract event used by messaging.
 */
using SharkAvExternalEvents = Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events.Mappers;

public class IncludeExternalDevicesToScanStatusChangedExternalMapper : EventMapper<IncludeExternalDevicesToScanStatusChanged, SharkAvExternalEvents.IncludeExternalDevicesToScanStatusChanged>
{
    /// <summary>
    /// The fully qualified contract type here is the same type as the alias above; only IsOn is
    /// copied.
    /// </summary>
    protected override Contracts.ExternalDevices.Events.IncludeExternalDevicesToScanStatusChanged MapInternal(IncludeExternalDevicesToScanStatusChanged @event) => new Contracts.ExternalDevices.Events.IncludeExternalDevicesToScanStatusChanged() { IsOn = @event.IsOn };
}
