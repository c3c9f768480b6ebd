namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

/// <summary>
/// Same members as the web protection status but a separate type.
/// </summary>
public enum RealtimeProtectionStatus {
    Off,
    On,
    Paused
}
