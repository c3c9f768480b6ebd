/*
 * Picks a single dialog for each FileScanCompleted event. A cancel failure not caused by a system
 * action and a start failure each show a something-went-wrong dialog with their own key. Every
 * other outcome shows the scan result dialog built from the event's fields, but only while the app
 * window is visible.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using TelleRen.Scan.Models;
using Calvelix.Application.Initialization;
using Calvelix.Dialogs;
using Calvelix.Utilities.Device;

namespace TelleRen.Scan.Notifiers;

public class ScanNotifier : IHandle<FileScanCompleted>
{
    private readonly IDeviceService _deviceService;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IAppService _appService;

    public ScanNotifier(IDeviceService deviceService,
        ILegacyDialogManager dialogManager,
        IAppService appService)
    {
        _deviceService = deviceService;
        _dialogManager = dialogManager;
        _appService = appService;
    }

    public async Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        await ShowScanFinishedDialog(message);
    }

    private async Task ShowScanFinishedDialog(FileScanCompleted message)
    {
        // The order of checks matters. A cancel failure during a system action skips this branch;
        // if the scan also started fine, it falls through to the result dialog with FailedToCancel
        // set.
        if (message.FailedToCancel && !message.IsSystemAction)
        {
            await _dialogManager.LegacyShowSomethingWentWrongDialog("ScanFailedToCancel");
        }
        else if (message.FailedToStart)
        {
            await ShowScanStartFailedDialog();
        }
        else
        {
            // Only the result dialog depends on visibility. The two error dialogs above show even
            // while the window is hidden.
            if (!_appService.IsWindowVisible())
            {
                return;
            }

            await _dialogManager.LegacyShowScanResult(new ScanResultModel
            {
                TotalFilesScanned = message.TotalFilesScanned,
                TotalThreatsFound = message.TotalThreatsFound,
                TimePassed = message.TimePassed,
                WasCancelled = message.WasCancelled,
                IsSystemAction = message.IsSystemAction,
                FailedToCancel = message.FailedToCancel,
                FailedToStart = message.FailedToStart,
                WasScheduled = message.WasScheduled
            });
        }
    }

    private async Task ShowScanStartFailedDialog()
    {
        await _dialogManager.LegacyShowSomethingWentWrongDialog(nameof(FileScanCompleted));
    }
}
