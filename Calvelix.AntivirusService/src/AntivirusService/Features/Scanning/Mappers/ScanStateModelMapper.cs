/*
 * Converts a persisted scan end state into the client ScanState by matching member names, covering
 * Completed, Cancelled, FailedToStart and FailedToCancel. Any other value, including a cast
 * integer, throws InvalidEnumArgumentException with its raw number. A new persistence state
 * therefore needs an arm here before it can reach clients.
 */
using System.ComponentModel;

namespace Calvelix.AntivirusService.Features.Scanning.Mappers;

public static class ScanStateModelMapper
{
    public static Contracts.Scanning.Models.ScanState ToExternal(this TelleRen.Persistence.Contracts.Scanning.ScanState scanState)
    {
        return scanState switch
        {
            TelleRen.Persistence.Contracts.Scanning.ScanState.Completed => Contracts.Scanning.Models.ScanState.Completed,
            TelleRen.Persistence.Contracts.Scanning.ScanState.Cancelled => Contracts.Scanning.Models.ScanState.Cancelled,
            TelleRen.Persistence.Contracts.Scanning.ScanState.FailedToStart => Contracts.Scanning.Models.ScanState.FailedToStart,
            TelleRen.Persistence.Contracts.Scanning.ScanState.FailedToCancel => Contracts.Scanning.Models.ScanState.FailedToCancel,
            _ => throw new InvalidEnumArgumentException(nameof(scanState), (int)scanState, scanState.GetType())
        };
    }
}
