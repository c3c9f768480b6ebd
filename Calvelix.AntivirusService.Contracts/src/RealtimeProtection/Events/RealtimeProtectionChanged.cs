/*
 * Immutable event record holding one required realtime protection status.
 */
namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;

using System.Diagnostics.CodeAnalysis;

using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

public record RealtimeProtectionChanged
{
    public RealtimeProtectionChanged()
    {
    }

    [SetsRequiredMembers]
    protected RealtimeProtectionChanged(RealtimeProtectionChanged original)
    {
        // With-expressions clone through this constructor, so each property must be copied here.
        Status = original.Status;
    }

    public required RealtimeProtectionStatus Status { get; init; }
}
