/*
 * Handles a deep link to manual scans by first asking the scan client whether a scan is running.
 * If one is running, it opens the in-progress screen in the modal router. Otherwise it opens the
 * manual scans screen in the main antivirus router.
 */
using System.Threading.Tasks;
using TelleRen.Scan.ViewModels;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.Routing.Services;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace TelleRen.Scan.DeepLinks.Actions;

public class OpenManualScansAction : IDeepLinkAction
{
    private readonly IAppNavigator _appNavigator;
    private readonly IScanClient _scanClient;

    public OpenManualScansAction(IScanClient scanClient, IAppNavigator appNavigator)
    {
        _scanClient = scanClient;
        _appNavigator = appNavigator;
    }

    public async Task Execute()
    {
        // The client returns a wrapped result that may carry no value, for example when the query
        // did not succeed.
        var isScanningResult = await _scanClient.IsScanning();
        
        // An empty result counts as "not scanning", so an unknown state falls through to the
        // manual scans screen.
        if ((isScanningResult).GetValueOrDefault(false))
        {
            // The early return keeps the main-router navigation below from running after the modal
            // is opened.
            await _appNavigator.StartFrom<ScanInProgressViewModel>(RouterType.Modal);
            return;
        }

        await _appNavigator.StartFrom<ManualScansViewModel>(RouterType.AntivirusMain);
    }
}
