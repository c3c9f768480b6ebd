using Calvelix.AntivirusService.Contracts.Common.Models;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models;

/// <summary>
/// Sent when webcam protection actually turned on or off, with what caused it.
/// </summary>
public record StateChange
{
    public required bool IsOn { get; init; }
    public required ProtectionStatusChangeReason StatusChangeReason { get; init; }
}
