/*
 * Has the same members as the file scan result handler, here for manual scan result notifications.
 */
using TelleRen.Scan.Models;

namespace TelleRen.Scan.Handlers;

public interface IManualScanResultNotificationHandler
{
    Task HandleFileScanFailed(ScanResultModel scanResultModel);
    Task HandleFileScanCompleted(ScanResultModel scanResultModel);
    bool IsScanFailed(ScanResultModel scanResultModel);
}
