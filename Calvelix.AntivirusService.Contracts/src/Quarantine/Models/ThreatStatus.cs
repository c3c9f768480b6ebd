/*
 * Threat states; New is 0, the default for an unset field.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public enum ThreatStatus {
    New,
    Ignored,
    Resolved
}
