/*
 * Reports a batch outcome: the resolved threat IDs, the failure records, whether unresolved
 * threats remain, and the resolve type used.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Contracts.Threats.Events;

public class ThreatsResolved
{
    public int[] SuccessfullyResolvedThreatIds { get; set; }
    public ResolveFailure[] FailedToResolveThreatErrors { get; set; }
    public bool RemainsUnresolvedThreats { get; set; }
    public ResolveType ResolveType { get; set; }
}
