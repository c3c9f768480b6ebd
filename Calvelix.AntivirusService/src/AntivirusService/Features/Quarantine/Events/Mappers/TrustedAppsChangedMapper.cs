/*
 * Copies the added and removed trusted-app arrays into the contract event as they stand, keeping
 * the RemoveTrustedApps name on both sides.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events.Mappers;

public class TrustedAppsChangedMapper : EventMapper<TrustedAppsChanged, Contracts.TrustedApps.Events.TrustedAppsChanged>
{
    protected override Contracts.TrustedApps.Events.TrustedAppsChanged MapInternal(TrustedAppsChanged @event)
    {
        return new Contracts.TrustedApps.Events.TrustedAppsChanged
        {
            RemoveTrustedApps = @event.RemoveTrustedApps,
            AddedTrustedApps = @event.AddedTrustedApps
        };
    }
}
