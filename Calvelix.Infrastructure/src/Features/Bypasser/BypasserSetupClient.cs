/*
 * Asks the service, through the bypasser setup hub, whether the bypasser is installed and requests
 * its installation. Each method returns the hub's Result directly, so callers check for success or
 * failure themselves.
 */
namespace Calvelix.Infrastructure.Features.Bypasser
{
    using global::System.Threading.Tasks;
    using ApplicationCommunication;

    public class BypasserSetupClient : IBypasserSetupClient
    {
        private readonly IVpnHubConnection _vpnHubConnection;

        public BypasserSetupClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        public async Task<FluentResults.Result<bool>> IsBypasserInstalled()
        {
            return await _vpnHubConnection.BypasserSetupHub.Get(h => h.IsBypasserInstalled());
        }

        public async Task<FluentResults.Result> InstallBypasser()
        {
            return await _vpnHubConnection.BypasserSetupHub.Invoke(h => h.InstallBypasser());
        }
    }
}
