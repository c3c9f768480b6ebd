/*
 * Runs an external user data check, with retries, whenever a user logs in or the VPN reaches the
 * connected or disconnected state. All the work goes to the injected notifier, and this class
 * keeps no state of its own.
 */
using Caliburn.Micro;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn.ExternalUserData.Managers;

/// <summary>
/// Handles getting latest external IP address
/// </summary>
public class ExternalUserDataRefreshManager :
    IHandle<VpnStateChanged>, IHandle<UserLoggedIn>
{
    private readonly IExternalUserDataNotifier _externalUserData;

    public ExternalUserDataRefreshManager(IExternalUserDataNotifier externalUserData)
    {
        _externalUserData = externalUserData;
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        await _externalUserData.CheckExternalUserDataWithRetries();
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Connected and Disconnected are the only states that trigger a check. Transitional states
        // such as Connecting are ignored, so the address is re-checked only once the connection
        // has settled.
        if (message.State is VpnState.Connected or VpnState.Disconnected)
        {
            await _externalUserData.CheckExternalUserDataWithRetries();
        }
    }
}
