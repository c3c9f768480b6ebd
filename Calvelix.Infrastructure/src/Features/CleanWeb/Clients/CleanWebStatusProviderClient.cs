/*
 * Reads and updates the service's CleanWeb enabled flag over the CleanWeb settings hub. The read
 * returns the hub's Result, so callers can tell a failed call from a false value. The update
 * awaits the hub call and returns no result.
 */
namespace Calvelix.Infrastructure.Features.CleanWeb.Clients
{
    using global::System.Threading.Tasks;
    using Infrastructure.ApplicationCommunication;

    public class CleanWebStatusProviderClient : ICleanWebStatusProviderClient
    {
        private readonly IVpnHubConnection _vpnHubConnection;

        public CleanWebStatusProviderClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        public async Task<FluentResults.Result<bool>> GetIsCleanWebIsEnabled()
        {
            return await _vpnHubConnection.CleanWebSettingsHub
                .Get(h => h.GetIsCleanWebIsEnabled());
        }

        public async Task UpdateIsCleanWebEnabled(bool isEnabled)
        {
            await _vpnHubConnection.CleanWebSettingsHub
                .Invoke(h => h.UpdateIsCleanWebEnabled(isEnabled));
        }
    }
}
