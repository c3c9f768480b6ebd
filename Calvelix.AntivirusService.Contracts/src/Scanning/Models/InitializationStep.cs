/*
 * Initialization steps declared in the order UpdatingDb, Scanning, Complete, numbered 0 to 2.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public enum InitializationStep {
    UpdatingDb,
    Scanning,
    Complete
}
