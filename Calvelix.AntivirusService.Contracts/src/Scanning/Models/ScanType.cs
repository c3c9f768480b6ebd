/*
 * Scan kinds; None is 0, so an unset value reads as no scan type.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public enum ScanType {
    None,
    Quick,
    Full,
    SelectedFiles,
    ExternalDevice,
    RealtimeProtection
}
