/*
 * Thin wrapper that forwards local network enable and disable requests straight to the firewall
 * manager, passing the LAN visibility and malicious network detection flags through unchanged.
 */
using Calvelix.Service.Firewall;

namespace Calvelix.Service.Settings;

public class LocalNetwork
{
    private readonly IFirewallManager _firewall;

    public LocalNetwork(IFirewallManager firewall)
    {
        _firewall = firewall;
    }

    public void EnableLocalNetwork()
    {
        _firewall.EnableLocalNetwork();
    }

    public void DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection)
    {
        _firewall.DisableLocalNetwork(isLanVisible, shouldTurnMaliciousNetworkAutoDetection);
    }
}
