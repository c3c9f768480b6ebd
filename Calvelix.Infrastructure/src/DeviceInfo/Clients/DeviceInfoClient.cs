using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.ApplicationCommunication;

namespace Calvelix.Infrastructure.DeviceInfo.Clients;

/// <summary>
/// Asks the service's device-info hub for the stored device id, handing over the app's own id to
/// be kept when the service has none yet.
/// </summary>
public class DeviceInfoClient : IDeviceInfoClient
{
    private readonly IVpnHubConnection _vpnHubConnection;

    public DeviceInfoClient(IVpnHubConnection vpnHubConnection)
    {
        _vpnHubConnection = vpnHubConnection;
    }

    public async Task<Result<string>> GetOrAddDeviceId(string deviceIdToAdd)
    {
        return await _vpnHubConnection.DeviceInfoHub.Get(h => h.GetOrAddDeviceId(deviceIdToAdd));
    }
}
