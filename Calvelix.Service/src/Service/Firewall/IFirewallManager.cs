/*
 * Turns leak protection, local network access and internet access on and off, and updates the kill
 * switch bypass IPs. Only enabling leak protection is asynchronous and cancellable.
 * DisableInternet takes lists where the other members take arrays.
 */
namespace Calvelix.Service.Firewall;

public interface IFirewallManager
{
    Task EnableCalvelixLeakProtection(int protocol, string host, string[] appToExcept, string[] bypassedIps, string[] reverseSplitTunnel, string[] whitelistedDnsIps, CancellationToken cancellationToken);
    void DisableCalvelixLeakProtection();
    bool IsLocalNetworkEnabled();
    void DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection);
    void EnableLocalNetwork();
    bool IsInternetDisabled();
    void DisableInternet(int protocol, List<string> appToExcept, List<string> bypassedIps);
    void EnableInternet();
    void UpdateBypassedIpsOnKillSwitch(string[] ips);
}
