/*
 * Reports which trusted apps were added and which removed, each held as an array.
 */
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;
using Calvelix.Messaging;
using System.Linq;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class TrustedAppsChanged(
    IEnumerable<TrustedApp> addedTrustedApps,
    IEnumerable<TrustedApp> removeTrustedApps)
    : IEvent
{
    /// <summary>
    /// ToArray snapshots each sequence when the event is built, so later changes to the source are
    /// not seen; a null argument makes ToArray throw ArgumentNullException.
    /// </summary>
    public TrustedApp[] AddedTrustedApps { get; } = addedTrustedApps.ToArray();

    public TrustedApp[] RemoveTrustedApps { get; } = removeTrustedApps.ToArray();
}
