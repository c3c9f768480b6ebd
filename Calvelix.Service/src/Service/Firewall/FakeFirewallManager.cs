/*
 * Stands in for the native firewall using in-memory flags. Each method logs its name and arguments
 * at Info level. The local-network and internet toggles also flip a boolean that the matching
 * Is... query returns later. No traffic rules are applied, and the leak-protection and bypass
 * methods change no state. Both flags live per instance, so a query reflects only calls made on
 * the same object.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Service.Firewall;

public class FakeFirewallManager : IFirewallManager
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Starts true, so IsLocalNetworkEnabled reports enabled until DisableLocalNetwork is called.
    /// </summary>
    private bool _isLocalNetworkEnabled = true;
    private bool _isInternetDisabled;

    public Task EnableCalvelixLeakProtection(int protocol, string host, string[] appToExcept, string[] bypassedIps,
        string[] reverseSplitTunnel, string[] whitelistedDnsIps, CancellationToken cancellationToken)
    {
        LogMethodInvocation("EnableLeakProtection", $"whitelistedIp: {host}, appToExcept: {appToExcept}, bypassedIps: {bypassedIps}, reverseSplitTunnel: {reverseSplitTunnel}, protocol: {protocol}, whitelistedDnsIps: {whitelistedDnsIps}");
        // Completes synchronously, so the cancellation token is never observed.
        return Task.CompletedTask;
    }

    public void DisableCalvelixLeakProtection()
    {
        LogMethodInvocation("DisableWireguardLeakProtection");
    }

    public bool IsLocalNetworkEnabled()
    {
        LogMethodInvocation(nameof(IsLocalNetworkEnabled));
        return _isLocalNetworkEnabled;
    }

    public void DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection)
    {
        LogMethodInvocation(nameof(DisableLocalNetwork), $"isLanVisible: {isLanVisible}, shouldTurnMaliciousNetworkAutoDetection: {shouldTurnMaliciousNetworkAutoDetection}");
        _isLocalNetworkEnabled = false;
    }

    public void EnableLocalNetwork()
    {
        LogMethodInvocation(nameof(EnableLocalNetwork));
        _isLocalNetworkEnabled = true;
    }

    public bool IsInternetDisabled()
    {
        LogMethodInvocation(nameof(IsInternetDisabled));
        return _isInternetDisabled;
    }

    public void DisableInternet(int protocol, List<string> appToExcept, List<string> bypassedIps)
    {
        // string.Join needs appToExcept to be non-null; bypassedIps is neither logged nor kept.
        LogMethodInvocation(nameof(DisableInternet), $"protocol: {protocol}, appToExcept: {string.Join(", ", appToExcept)}");
        _isInternetDisabled = true;
    }

    public void EnableInternet()
    {
        LogMethodInvocation(nameof(EnableInternet));
        _isInternetDisabled = false;
    }

    /// <summary>
    /// Does nothing, not even logging, so calls leave no trace.
    /// </summary>
    public void UpdateBypassedIpsOnKillSwitch(string[] ips)
    {
    }

    private static void LogMethodInvocation(string methodName, string additionalLogMessage = null)
    {
        // A null additionalLogMessage interpolates as empty text, leaving nothing after "args:".
        _logger.Info($"FakeFirewallManager method {methodName} invoked with args: {additionalLogMessage}");
    }
}
