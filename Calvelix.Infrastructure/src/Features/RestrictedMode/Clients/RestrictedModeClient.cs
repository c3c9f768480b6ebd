/*
 * Sends restricted-mode updates to the service over the VPN hub connection. Each method passes its
 * model to a call on RestrictedModeHub and returns that call's Result unchanged, so whether the
 * update succeeds or fails depends only on the hub invocation.
 */
using FluentResults;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.RestrictedMode.Hubs;
using Calvelix.ServiceContracts.RestrictedMode.Models;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Features.RestrictedMode.Clients;

public class RestrictedModeClient : IRestrictedModeClient
{
    private readonly IVpnHubConnection _vpnHubConnection;
    
    public RestrictedModeClient(IVpnHubConnection vpnHubConnection)
    {
        _vpnHubConnection = vpnHubConnection;
    }
    
    public async Task<Result> UpdateAvailableDomain(AvailableDomainUpdateModel availableDomain)
    {
        return await _vpnHubConnection.RestrictedModeHub.Invoke(h => h.UpdateAvailableDomain(availableDomain));
    }

    public async Task<Result> UpdateRestrictedMode(RestrictedModeUpdateModel restrictedMode)
    {
        return await _vpnHubConnection.RestrictedModeHub.Invoke(h => h.UpdateRestrictedMode(restrictedMode));
    }
}
