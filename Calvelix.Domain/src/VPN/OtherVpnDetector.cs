/*
 * Tracks whether another VPN is active and raises OnOtherVpnDetected in answer to bus messages.
 * The status is re-queried only on network availability changes; the login and VPN-state handlers
 * read the cached flag. Raising true sets a waiting flag, and the next network change that finds
 * the other VPN gone raises false.
 */
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Networking.VPN;

namespace Calvelix.Domain.VPN;

public class OtherVpnDetector : IOtherVpnDetector,
    IHandle<AutoConnectStatusChanged>,
    IHandle<UserLoggedIn>,
    IHandle<VpnStateChanged>,
    IHandle<NetworkAvailabilityChanged>
{
    public event EventHandler<OtherVpnDetected>? OnOtherVpnDetected;

    private readonly IComputerVpnStatusProvider _computerVpnStatus;

    /// <summary>
    /// Last value read from the status provider; false until the first network availability change.
    /// </summary>
    private bool _isOtherVpnConnected;
    /// <summary>
    /// Mirrors the value most recently raised, so a true event arms the later false notification.
    /// </summary>
    private bool _isWaitingForOtherVpnToDisconnect;
    private bool _isAutoConnectOn;

    public OtherVpnDetector(IComputerVpnStatusProvider computerVpnStatus)
    {
        _computerVpnStatus = computerVpnStatus;
    }

    public Task HandleAsync(AutoConnectStatusChanged message, CancellationToken cancellationToken)
    {
        _isAutoConnectOn = message.IsOn;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
    {
        var wasOtherVpnConnected = _isOtherVpnConnected;
        // The previous value is kept first so the change test below can compare before and after.
        _isOtherVpnConnected = await _computerVpnStatus.IsConnectedToOtherVpn();
        
        // While waiting, a disconnect is reported at once and the Calvelix check is skipped.
        if (_isWaitingForOtherVpnToDisconnect && !_isOtherVpnConnected) 
        {
            InvokeOtherVpnDetected(false);
            return;
        }

        var isOtherVpnStatusChanged = wasOtherVpnConnected != _isOtherVpnConnected;
        var isConnectedWithCalvelixAndOtherVpn = await _computerVpnStatus.IsConnectedWithCalvelix() && _isOtherVpnConnected;

        // Raises true only on a transition into "other VPN connected" while Calvelix is also
        // connected; an unchanged status raises nothing.
        if (isConnectedWithCalvelixAndOtherVpn && isOtherVpnStatusChanged)
        {
            InvokeOtherVpnDetected(true);
        }
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // At login the warning is raised only when auto-connect is off.
        if (_isOtherVpnConnected && !_isAutoConnectOn)
        {
            InvokeOtherVpnDetected(true);
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Warns as Calvelix begins connecting while another VPN is known to be up.
        if (_isOtherVpnConnected && message.State == VpnState.Connecting)
        {
            InvokeOtherVpnDetected(true);
        }

        return Task.CompletedTask;
    }

    private void InvokeOtherVpnDetected(bool isOtherVpnConnected)
    {
        OnOtherVpnDetected?.Invoke(this, new OtherVpnDetected(isOtherVpnConnected));
        // Set after the handlers run, so they still see the earlier waiting value.
        _isWaitingForOtherVpnToDisconnect = isOtherVpnConnected;
    }
}
