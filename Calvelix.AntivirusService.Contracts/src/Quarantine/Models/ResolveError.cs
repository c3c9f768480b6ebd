/*
 * Resolve errors; Unknown is 0, so an unset value reads Unknown.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public enum ResolveError {
    Unknown,
    MissingDirectory
}
