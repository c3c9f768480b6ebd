using Calvelix.AntivirusService.Contracts.TrustedApps.Models;

namespace Calvelix.AntivirusService.Contracts.TrustedApps.Events;

/// <summary>
/// Define event that is publish when trusted apps are added or removed.
/// </summary>
public class TrustedAppsChanged
{
    /// <summary>
    /// All new added trusted apps.
    /// </summary>
    public TrustedApp[] AddedTrustedApps { get; set; }
    
    /// <summary>
    /// All removed trusted apps.
    /// </summary>
    public TrustedApp[] RemoveTrustedApps { get; set; }
}
