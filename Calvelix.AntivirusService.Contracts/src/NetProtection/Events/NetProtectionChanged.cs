using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// Event carrying the current NetProtection status; Status must always be set.
/// </summary>
public record NetProtectionChanged
{
    /// <summary>
    /// Gets status - what is NetProtection status now - with latest updates.
    /// </summary>
    public required NetProtectionStatus Status { get; init; }
}
