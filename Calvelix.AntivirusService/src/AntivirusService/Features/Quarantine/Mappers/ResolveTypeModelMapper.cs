using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Mappers;

/// <summary>
/// Translates a requested resolve type into the action recorded on the threat.
/// </summary>
public static class ResolveTypeModelMapper
{
    public static ThreatResolveAction ToThreatResolveAction(this ResolveType resolveType)
    {
        // Only Restore is matched explicitly; every other value, including unknown ones, becomes
        // Delete rather than throwing.
        return resolveType switch
        {
            ResolveType.Restore => ThreatResolveAction.Restore,
            _ => ThreatResolveAction.Delete
        };
    }
}
