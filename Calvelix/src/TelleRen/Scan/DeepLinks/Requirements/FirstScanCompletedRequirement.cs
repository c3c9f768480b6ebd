/*
 * Guards a deep link so that it only proceeds when a scan is running or at least one scan has
 * completed. When the guard fails, FallbackAction sends the user to the main antivirus router
 * instead.
 */
using System.Threading.Tasks;
using Calvelix.Common.DeepLinks.Requirements;
using Calvelix.Common.Routing.Services;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace TelleRen.Scan.DeepLinks.Requirements;

public class FirstScanCompletedRequirement : IDeepLinkRequirement
{
    private readonly IAppNavigator _appNavigator;
    private readonly IScanClient _scanClient;

    public FirstScanCompletedRequirement(IScanClient scanClient, IAppNavigator appNavigator)
    {
        _appNavigator = appNavigator;
        _scanClient = scanClient;
    }

    public async Task<bool> IsSatisfied()
    {
        // An empty result from the client is read as false.
        var isScanning = (await _scanClient.IsScanning()).GetValueOrDefault();
        // The || short-circuits, so HasCompletedScan is only queried when no scan is running. An
        // empty result there also counts as not satisfied.
        return isScanning || (await _scanClient.HasCompletedScan()).GetValueOrDefault();
    }

    public async Task FallbackAction()
    {
       await _appNavigator.GoToRouter(RouterType.AntivirusMain); 
    }
}
