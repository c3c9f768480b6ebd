/*
 * Lists the overall protection states, each with an explicit number, so member values stay fixed
 * even if members are reordered.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

public enum ProtectionStateAvRedesign
{
    Safe = 0,
    ProtectionOff = 1,
    SomeProtectionsOff = 2,
    AllProtectionsOff = 3,
    TurningOnRealtimeProtection = 4,
    TurningOnWebProtection = 5,
    TurningOnScheduledScans = 6
}
