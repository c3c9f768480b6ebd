namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

/// <summary>
/// Completed is 0. The failure states cover both starting and cancelling.
/// </summary>
public enum ScanState {
    Completed,
    Cancelled,
    FailedToStart,
    FailedToCancel
}
