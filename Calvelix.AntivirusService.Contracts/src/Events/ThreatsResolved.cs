/*
 * Event reporting a remove or restore batch: the ids that succeeded, per-threat failures with
 * their errors, and whether unresolved threats remain.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ThreatsResolved
    {
        public int[] SuccessfullyResolvedThreatIds { get; set; }
        public ResolveFailure[] FailedToResolveThreatErrors { get; set; }
        public bool RemainsUnresolvedThreats { get; set; }
        public ResolveType ResolveType { get; set; }
    }
}
