/*
 * Overall protection states; Safe is 0, and the last three values name turning-on steps.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

public enum ProtectionState {
    Safe,
    ProtectionOff,
    SomeProtectionsOff,
    AllProtectionsOff,
    TurningOnRealtimeProtection,
    TurningOnWebProtection,
    TurningOnScheduledScans
}
