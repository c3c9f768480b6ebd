/*
 * Remove is 0 and Restore 1, so an unset value reads Remove.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public enum ResolveType {
    Remove,
    Restore
}
