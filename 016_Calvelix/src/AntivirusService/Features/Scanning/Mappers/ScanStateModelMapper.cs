using System.ComponentModel;

namespace Calvelix.AntivirusService.Features.Scanning.Mappers;

public static class ScanStateModelMapper
{
    /// <summary>
    /// Handles four states; a stored value outside them throws InvalidEnumArgumentException instead
    /// of reaching the client as an unknown state.
    /// </summary>
    public static Contracts.Scanning.Models.ScanState ToExternal(this TelleRen.Persistence.Contracts.Scanning.ScanState scanState)
    {
        return scanState switch
        {
            TelleRen.Persistence.Contracts.Scanning.ScanState.NotStarted => Contracts.Scanning.Models.ScanState.NotStarted,
            TelleRen.Persistence.Contracts.Scanning.ScanState.InProgress => Contracts.Scanning.Models.ScanState.InProgress,
            TelleRen.Persistence.Contracts.Scanning.ScanState.Complete => Contracts.Scanning.Models.ScanState.Complete,
            TelleRen.Persistence.Contracts.Scanning.ScanState.Cancelling => Contracts.Scanning.Models.ScanState.Cancelling,
            _ => throw new InvalidEnumArgumentException(nameof(scanState), (int)scanState, scanState.GetType())
        };
    }
}
