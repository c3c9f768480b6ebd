using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// Initialization failure event; the required Reason must be set at construction.
/// </summary>
public record NetProtectionInitializationFailed
{
    /// <summary>
    /// Gets the reason why NetProtection initialization failed.
    /// </summary>
    public required InitializationFailureReason Reason { get; init; }
}
