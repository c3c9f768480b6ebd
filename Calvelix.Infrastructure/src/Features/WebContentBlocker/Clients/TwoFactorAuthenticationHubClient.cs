/*
 * Forwards two-factor authentication requests to the service's two-factor hub through the shared
 * hub connection. Each method wraps one hub call in a lambda and awaits it, and none returns a
 * result to the caller.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Infrastructure.Features.WebContentBlocker.Clients
{
    public class TwoFactorAuthenticationHubClient : ITwoFactorAuthenticationHubClient
    {
        private readonly IVpnHubConnection _vpnHubConnection;

        public TwoFactorAuthenticationHubClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        public async Task TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose)
        {
            // The purpose is passed unchanged. This only asks the hub to start the flow, and the
            // caller gets nothing back.
            await _vpnHubConnection.TwoFactorAuthenticationHub.Invoke(h => h.TriggerTwoFactorAuthentication(purpose));
        }

        public async Task EnableTwoFactorAuthentication(string code)
        {
            // The user's code is forwarded as given, with no checks on this side.
            await _vpnHubConnection.TwoFactorAuthenticationHub.Invoke(h => h.EnableTwoFactorAuthentication(code));
        }

        public async Task DisableTwoFactorAuthentication(string code)
        {
            await _vpnHubConnection.TwoFactorAuthenticationHub.Invoke(h => h.DisableTwoFactorAuthentication(code));
        }
    }
}
