using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

/// <summary>
/// Only the new state crosses to the client; the change reason stays in the service.
/// </summary>
public class WebcamProtectionStateChangedMapper : EventMapper<WebcamProtectionStateChanged, ContractEvents.WebcamProtectionStateChanged>
{
    protected override ContractEvents.WebcamProtectionStateChanged MapInternal(WebcamProtectionStateChanged @event) =>
        new() { IsOn = @event.IsOn };
}
