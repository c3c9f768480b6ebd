/*
 * Record whose single required Reason must be set in every object initializer, or compilation
 * fails.
 */
using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

public record NetProtectionStartFailed
{
    /// <summary>
    /// Gets Failure reason.
    /// </summary>
    public required NetProtectionStartFailureReason Reason { get; init; }
}
