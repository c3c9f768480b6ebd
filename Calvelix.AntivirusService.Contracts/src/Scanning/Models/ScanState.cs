namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

/// <summary>
/// Completed is 0. The failure states cover both starting and cancelling; Unknown is a state
/// that none of the others describes.
/// </summary>
public enum ScanState {
    Completed,
    Cancelled,
    FailedToStart,
    FailedToCancel,
    Unknown
}
