/*
 * Forwards experiment updates to the VPN service by invoking UpdateExperiments on the feature hub
 * of the injected hub connection. The call is awaited, and the result it returns is discarded.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.FeaturesAvailability.Hubs;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;

namespace Calvelix.Infrastructure.Features.FeatureAvailability;

public class VpnFeatureClient : IVpnFeatureClient
{
    private readonly IVpnHubConnection _vpnHubConnection;

    public VpnFeatureClient(IVpnHubConnection vpnHubConnection)
    {
        _vpnHubConnection = vpnHubConnection;
    }

    /// <summary>
    /// The array is passed through unchanged; no null, empty or duplicate handling happens here.
    /// </summary>
    public async Task UpdateExperiments(ExperimentUpdateModel[] experimentUpdates)
    {
        await _vpnHubConnection.FeatureHub.Invoke(f => f.UpdateExperiments(experimentUpdates));
    }
}
