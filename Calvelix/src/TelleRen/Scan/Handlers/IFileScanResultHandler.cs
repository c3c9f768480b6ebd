/*
 * Handles completed or failed file scans and checks whether a scan result counts as failed.
 */
using TelleRen.Scan.Models;

namespace TelleRen.Scan.Handlers;

public interface IFileScanResultHandler
{
    Task HandleFileScanFailed(ScanResultModel scanResultModel);
    Task HandleFileScanCompleted(ScanResultModel scanResultModel);
    bool IsScanFailed(ScanResultModel scanResultModel);
}
