/*
 * Forwards power-profile changes to the service by invoking UpdatePowerProfile through the
 * PowerStateHub proxy taken from the shared hub connection.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.Common.PowerProfile.Models;

namespace Calvelix.Infrastructure.Common.PowerProfile.Clients
{
    public class PowerStateHubClient : IPowerStateHubClient
    {
        private readonly IVpnHubConnection _vpnHubConnection;

        public PowerStateHubClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }
        
        public async Task<Result> UpdatePowerProfile(PowerState state)
        {
            // The proxy's Result is passed back unchanged; no logging or retry happens here.
            return await _vpnHubConnection.PowerStateHub.Invoke(h => h.UpdatePowerProfile(state));
        }
    }
}
