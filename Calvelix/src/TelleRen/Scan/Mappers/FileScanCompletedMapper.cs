/*
 * Extension method that copies a ManualScanFinished event, field by field, into a ScanResultModel,
 * the type the scan result handlers take.
 */
using TelleRen.Scan.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Events;

namespace TelleRen.Scan.Mappers;

public static class FileScanCompletedMapper
{
    public static ScanResultModel MapToScanResultModel(this ManualScanFinished manualScanFinished)
    {
        // A field added to ScanResultModel must also be copied here, or it stays at its default
        // value.
        return new ScanResultModel
        {
            TotalFilesScanned = manualScanFinished.TotalFilesScanned,
            TotalThreatsFound = manualScanFinished.TotalThreatsFound,
            TimePassed = manualScanFinished.TimePassed,
            WasCancelled = manualScanFinished.WasCancelled,
            IsSystemAction = manualScanFinished.IsSystemAction,
            FailedToCancel = manualScanFinished.FailedToCancel,
            FailedToStart = manualScanFinished.FailedToStart,
            WasScheduled = manualScanFinished.WasScheduled
        };
    }
}
