/*
 * Extension method that maps a quarantine resolve type to the matching threat resolve action:
 * Remove becomes Delete and Restore stays Restore.
 */
using QuarantineServiceContracts = Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace TelleRen.Threats.Mappers
{
    public static class ResolveTypeModelMapper
    {
        public static QuarantineServiceContracts.ThreatResolveAction ToThreatResolveAction(this QuarantineServiceContracts.ResolveType resolveType)
        {
            switch (resolveType)
            {
                case QuarantineServiceContracts.ResolveType.Remove: return QuarantineServiceContracts.ThreatResolveAction.Delete;
                case QuarantineServiceContracts.ResolveType.Restore: return QuarantineServiceContracts.ThreatResolveAction.Restore;
                // Any other value, including one outside the enum, yields None, which ThreatsStore
                // counts as unresolved in LatestScanUnresolvedThreats.
                default: return QuarantineServiceContracts.ThreatResolveAction.None;
            }
        }
    }
}
