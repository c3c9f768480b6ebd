/*
 * Exposes the current protection state and feature flags, and raises ProtectionStatusChanged
 * without specific data, so listeners read the properties again.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace TelleRen.ProtectionStatus.Models;

public interface IProtectionStatusModel
{
    event EventHandler? ProtectionStatusChanged;

    ProtectionState SafetyState { get; }
    bool IsRealtimeProtectionOn { get; }
    bool IsWebProtectionOn { get; }
    bool AreScheduledScansOn { get; }
    bool IsScheduledFullScanOn { get; }
    bool IsScheduledQuickScanOn { get; }
}
