/*
 * Turns the outcome of a file scan into dialogs shown through the legacy dialog manager.
 * HandleFileScanFailed and IsScanFailed apply the same two checks: a cancel failure that was not a
 * system action, or a failure to start. The cancel case is checked first and returns early, so
 * only one dialog appears. A completed scan's model is passed on to the scan-result dialog
 * unchanged.
 */
using TelleRen.Scan.Models;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Utilities.Device;
using Calvelix.Dialogs.DialogTemplate;

namespace TelleRen.Scan.Handlers;

public partial class AntivirusFileScanResultHandler : IFileScanResultHandler
{
    private readonly IDeviceService _deviceService;
    private readonly ILegacyDialogManager _dialogManager;

    public AntivirusFileScanResultHandler(IDeviceService deviceService, ILegacyDialogManager dialogManager)
    {
        _deviceService = deviceService;
        _dialogManager = dialogManager;
    }

    public async Task HandleFileScanFailed(ScanResultModel scanResultModel)
    {
        if (scanResultModel is { FailedToCancel: true, IsSystemAction: false })
        {
            await _dialogManager.LegacyShowSomethingWentWrongDialog("ScanFailedToCancel");
            return;
        }

        if (scanResultModel.FailedToStart)
            await ShowScanStartFailedDialog();
    }

    public async Task HandleFileScanCompleted(ScanResultModel scanResultModel)
    {
        await _dialogManager.LegacyShowScanResult(scanResultModel);
    }

    public bool IsScanFailed(ScanResultModel scanResultModel)
    {
        // Mirrors the branches of HandleFileScanFailed. For example, FailedToCancel true with
        // IsSystemAction true gives false unless FailedToStart is also true.
        return scanResultModel is { FailedToCancel: true, IsSystemAction: false } || scanResultModel.FailedToStart;
    }

    private async Task ShowScanStartFailedDialog()
    {
        await _dialogManager.Show(
            DialogIconType.Warning,
            Texts.Antivirus_ScanStartFailedDialog_Message,
            Texts.Antivirus_ScanStartFailedDialog_Description,
            analyticsName: "ScanStartFailed");
    }
}
