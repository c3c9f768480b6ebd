/*
 * None is 0, so a default action is no action; Delete is 1 and Restore 2.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public enum ThreatResolveAction {
    None,
    Delete,
    Restore
}
