/*
 * Off is 0, On 1 and Paused 2, so an unset value reads Off.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Models;

public enum NetProtectionStatus {
    Off,
    On,
    Paused
}
