using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

/// <summary>
/// Converts the internal WebContentBlockerStateChanged record into the contract event by copying
/// IsEnabled and HasError. The Events qualifier on the source type selects the service's own
/// record, and the alias selects the contract type.
/// </summary>
public class WebContentBlockerStatusChangedMapper :
    Messaging.VpnEventMapper<Events.WebContentBlockerStateChanged, ServiceContracts.WebContentBlockerStateChanged>
{
    protected override ServiceContracts.WebContentBlockerStateChanged MapInternal(Events.WebContentBlockerStateChanged @event)
    {
        return new ServiceContracts.WebContentBlockerStateChanged
        {
            IsEnabled = @event.IsEnabled,
            HasError = @event.HasError,
        };
    }
}
