/*
 * Receives ManualScanFinished events, maps each to a ScanResultModel, and passes it to exactly one
 * of the handler's two paths. HandleFileScanFailed is chosen when the handler's own IsScanFailed
 * says so; otherwise HandleFileScanCompleted is used. The rule for what counts as a failed scan
 * therefore lives in the handler, not here.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scan.Handlers;
using TelleRen.Scan.Mappers;
using TelleRen.Scan.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Events;

namespace TelleRen.Scan.Notifiers;

public class ManualScanNotificationsManager :
    IHandle<ManualScanFinished>
{
    private readonly IManualScanResultNotificationHandler _manualScanResultNotificationHandler;

    public ManualScanNotificationsManager(IManualScanResultNotificationHandler manualScanResultNotificationHandler)
    {
        _manualScanResultNotificationHandler = manualScanResultNotificationHandler;
    }

    public async Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        var scanResultModel = FileScanCompletedMapper.MapToScanResultModel(message);
        if (IsScanFailed(scanResultModel))
        {
            await _manualScanResultNotificationHandler.HandleFileScanFailed(scanResultModel);
            // Returning here keeps a failed scan from also being reported as completed.
            return;
        }
        
        await _manualScanResultNotificationHandler.HandleFileScanCompleted(scanResultModel);
    }
    
    private bool IsScanFailed(ScanResultModel scanResult)
    {
        return _manualScanResultNotificationHandler.IsScanFailed(scanResult);
    }
}
