using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Clients;

/// <summary>
/// Reads the current tunnel's statistics from the service's statistics hub.
/// </summary>
public class VpnConnectionStatisticsClient : IVpnConnectionStatisticsClient
{
    private readonly IVpnHubConnection _vpnHubConnection;

    public VpnConnectionStatisticsClient(IVpnHubConnection vpnHubConnection)
    {
        _vpnHubConnection = vpnHubConnection;
    }

    /// <summary>
    /// The hub's Result is passed through unchanged; TransferredDataManager turns a failed one into
    /// a zero reading instead of an error.
    /// </summary>
    public async Task<Result<VpnConnectionStatisticsResponse>> GetVpnConnectionStatistics()
    {
        return await _vpnHubConnection.VpnConnectionStatisticsHub.Get(h => h.GetVpnConnectionStatistics());
    }
}
