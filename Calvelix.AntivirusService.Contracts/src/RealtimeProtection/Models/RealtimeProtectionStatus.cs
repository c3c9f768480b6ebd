namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

/// <summary>
/// Same members as the web protection status but a separate type, plus Unknown for a status not
/// known (for example while the service is unavailable).
/// </summary>
public enum RealtimeProtectionStatus {
    Off,
    On,
    Paused,
    Unknown
}
