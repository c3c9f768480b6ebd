/*
 * Turns the two scan operations into typed hub calls: IsScanning awaits a returned value through
 * Get, and StartCustomScan sends a request through Invoke without a result.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Hubs;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using System.Threading.Tasks;

namespace TelleRen.ContextMenu.Commands.Services;

public interface IAntivirusScanClient
{
    Task<bool> IsScanning();
    Task StartCustomScan(string[] paths);
}


public class AntivirusScanClient : IAntivirusScanClient
{
    private readonly TypedHubProxy<IScanHubServer, IScanHubClient> _hubProxy;

    public AntivirusScanClient(TypedHubProxy<IScanHubServer, IScanHubClient> hubProxy)
    {
        _hubProxy = hubProxy;
    }

    public async Task<bool> IsScanning()
    {
        return await _hubProxy.Get(h => h.IsScanning());
    }

    public async Task StartCustomScan(string[] paths)
    {
        // The paths array goes to the service as given, with no filtering or checks here.
        var request = new CustomScanRequest
        {
            Paths = paths
        };

        await _hubProxy.Invoke(h => h.StartCustomScan(request));
    }
}
