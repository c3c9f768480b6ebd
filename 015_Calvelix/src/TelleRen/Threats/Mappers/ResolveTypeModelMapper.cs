using QuarantineServiceContracts = Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace TelleRen.Threats.Mappers
{
    public static class ResolveTypeModelMapper
    {
        /// <summary>
        /// Any resolve type other than Deleted or RestoredAsSafe maps to None, and the store treats
        /// None as unresolved.
        /// </summary>
        public static QuarantineServiceContracts.ThreatResolveAction ToThreatResolveAction(this QuarantineServiceContracts.ResolveType resolveType)
        {
            switch (resolveType)
            {
                case QuarantineServiceContracts.ResolveType.Deleted: return QuarantineServiceContracts.ThreatResolveAction.Deleted;
                case QuarantineServiceContracts.ResolveType.RestoredAsSafe: return QuarantineServiceContracts.ThreatResolveAction.RestoredAsSafe;
                default: return QuarantineServiceContracts.ThreatResolveAction.None;
            }
        }
    }
}
