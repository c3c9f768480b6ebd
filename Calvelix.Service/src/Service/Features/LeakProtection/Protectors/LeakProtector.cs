using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MediatR;
using NLog;
using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.LeakProtection.Callbacks;
using Calvelix.Service.Features.LeakProtection.Strategies;
using Calvelix.Service.Firewall;
using Calvelix.Service.Firewall.Features.SharkDivert.Commands;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Network;

namespace Calvelix.Service.Features.LeakProtection.Protectors;

/// <summary>
/// Leak protection of the VPN connection feature: redirects DHCP option 121 routes to the VPN
/// adapter (or has the divert driver rebind it), then adds the firewall filters, each step through
/// the execution strategy. A failure is thrown to the caller. Changed bypass lists rebuild the
/// protection while it is on.
/// </summary>
public class LeakProtector : ILeakProtector
{
    private const string AdapterNotFoundMessage = "Can't find Calvelix VPN adapter";
    private const string IpNotFoundMessage = "Can't find VPN adapter IP address";
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IFirewallManager _firewallManager;
    private readonly IRouteManager _routeManager;
    private readonly INetworkInterfaceProvider _networkInterfaceProvider;
    private readonly ILeakProtectionExecutionStrategy _executionStrategy;
    private readonly LeakProtectionOptions _options;
    private readonly IMediator _mediator;
    private readonly string[] _appsToExcept;

    private VpnProtocol _lastUsedProtocol;
    private string _lastLocationIpAddress = string.Empty;
    private string? _dhcp121WhitelistedIp;
    private bool _isEnabled;
    private CancellationTokenSource _cancellationTokenSource = new();
    private string[] _bypassedIps = [];
    private string[] _bypassedDnsIps = [];
    private string[] _bypassedApps = [];
    private string[] _routeViaVpnApps = [];

    public LeakProtector(
        IFirewallManager firewallManager,
        IRouteManager routeManager,
        INetworkInterfaceProvider networkInterfaceProvider,
        ILeakProtectionExecutionStrategy executionStrategy,
        LeakProtectionOptions options,
        IMediator mediator,
        string[] appsToExcept)
    {
        _firewallManager = firewallManager;
        _routeManager = routeManager;
        _networkInterfaceProvider = networkInterfaceProvider;
        _executionStrategy = executionStrategy;
        _options = options;
        _mediator = mediator;
        _appsToExcept = appsToExcept;
    }

    public async Task UpdateBypasserApps(string[] bypassedApps, string[] routeViaVpnApps)
    {
        _bypassedApps = bypassedApps;
        _routeViaVpnApps = routeViaVpnApps;
        await RestartIfEnabled();
    }

    public async Task UpdateBypassedIps(string[] bypassedIps)
    {
        _bypassedIps = bypassedIps;
        await RestartIfEnabled();
    }

    public async Task UpdateBypassedDnsIps(string[] bypassedDnsIps)
    {
        _bypassedDnsIps = bypassedDnsIps;
        await RestartIfEnabled();
    }

    public async Task EnableCalvelixLeakProtection(
        VpnProtocol protocol,
        string locationIpAddress,
        string? dhcp121WhitelistedIp = null,
        LeakProtectorCallbacks? callbacks = null,
        CancellationToken token = default)
    {
        // Restarts pass no callbacks. Substituting Empty keeps the callback calls below
        // unconditional.
        callbacks ??= LeakProtectorCallbacks.Empty;
        // These are stored before any step can fail, so RestartIfEnabled reuses them. They are
        // kept even if this enable throws.
        _lastUsedProtocol = protocol;
        _lastLocationIpAddress = locationIpAddress;
        _dhcp121WhitelistedIp = dhcp121WhitelistedIp;

        await _cancellationTokenSource.CancelAsync();
        // The new source is linked to the caller's token, so either the caller or a later enable
        // or disable can cancel this run.
        _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token);
        var runToken = _cancellationTokenSource.Token;

        // This throws InvalidOperationException if no virtual, up adapter with "calvelix" in its
        // name exists, or if it has no IPv4 address. Nothing has been changed yet at that point.
        var adapter = GetCalvelixAdapter();
        var vpnIp = GetNetworkInterfaceIpAddress(adapter);

        // The DHCP step runs first, and the firewall step runs only after it succeeds. A failure
        // here leaves _isEnabled as it was.
        await _executionStrategy.Execute(
            ct => _options.UseSharkDivertDhcp121Rules
                ? _mediator.Send(new EnableVpnAdapterRebindCommand
                {
                    VpnAdapterIp = vpnIp,
                    WhitelistedApps = _bypassedApps,
                    WhitelistedIps = new[] { locationIpAddress }
                }, ct)
                : _routeManager.RedirectDhcpOption121RoutesToVpnInterface(
                    vpnIp, GetDhcp121IpsToExcept(), adapter.GetIPProperties().GetIPv4Properties().Index, ct),
            "Failed to enable DHCP option 121 leak protection",
            "Vpn_LeakProtection_Dhcp121LeakProtectionTimeoutFailed",
            runToken);
        await callbacks.AfterDhcpProtectionAppliedCallback();

        await _executionStrategy.Execute(
            ct => _firewallManager.EnableCalvelixLeakProtection((int)protocol, locationIpAddress,
                _appsToExcept.Concat(_bypassedApps).ToArray(), _bypassedIps.Concat(_bypassedDnsIps).ToArray(),
                _routeViaVpnApps, _bypassedDnsIps, ct),
            "Failed to enable WFP leak protection",
            "Vpn_LeakProtection_WfpLeakProtectionTimeoutFailed",
            runToken);
        // This is set only after both steps succeed, so a failed enable is not restarted by later
        // list updates.
        _isEnabled = true;
        await callbacks.AfterWfpProtectionAppliedCallback();
        _logger.Info("Leak protection enabled");
    }

    public async Task DisableCalvelixLeakProtection()
    {
        // An enable still in progress is cancelled first, so it cannot finish after the disable.
        await _cancellationTokenSource.CancelAsync();
        _isEnabled = false;
        // Firewall filters are removed before the DHCP rules, the reverse of the enable order.
        _firewallManager.DisableCalvelixLeakProtection();

        if (_options.UseSharkDivertDhcp121Rules)
        {
            await _mediator.Send(new DisableVpnAdapterRebindCommand());
        }

        // Route removal runs on both the rebind and the redirect path. It is given no token, so an
        // earlier cancellation cannot stop it.
        await _executionStrategy.Execute(
            _ => _routeManager.RemoveDhcpOption121Routes(),
            "Failed to disable DHCP option 121 leak protection",
            "Vpn_LeakProtection_DisableDhcp121LeakProtectionTimeoutFailed");
        _logger.Info("Leak protection disabled");
    }

    private async Task RestartIfEnabled()
    {
        // Lists updated while protection is off are only stored. They take effect on the next
        // enable.
        if (!_isEnabled)
        {
            return;
        }

        // Errors are logged and not rethrown, so the update methods return normally even when the
        // restart fails.
        try
        {
            await DisableCalvelixLeakProtection();
            // The restart uses neither the caller's token nor the callbacks from the original
            // enable.
            await EnableCalvelixLeakProtection(_lastUsedProtocol, _lastLocationIpAddress, _dhcp121WhitelistedIp);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to restart leak protection with the updated exclusions");
        }
    }

    private List<IPAddress> GetDhcp121IpsToExcept()
    {
        // IPAddress.Parse throws on any malformed bypassed entry, which fails the enable. The
        // whitelisted IP is added only if it parses, so a null value is skipped.
        var ips = _bypassedIps.Concat(_bypassedDnsIps).Select(IPAddress.Parse).ToList();
        if (IPAddress.TryParse(_dhcp121WhitelistedIp, out var whitelistedIp))
        {
            ips.Add(whitelistedIp);
        }

        return ips;
    }

    private NetworkInterface GetCalvelixAdapter()
    {
        // If several adapters qualify, the first one wins. Invariant lowercasing makes the match
        // case-insensitive, so "Calvelix" also matches.
        return _networkInterfaceProvider.GetAllNetworkInterfaces()
                   .FirstOrDefault(a => a.IsVirtual()
                                        && a.OperationalStatus == OperationalStatus.Up
                                        && a.Name.ToLower(CultureInfo.InvariantCulture).Contains("calvelix"))
               ?? throw new InvalidOperationException(AdapterNotFoundMessage);
    }

    private static IPAddress GetNetworkInterfaceIpAddress(NetworkInterface adapter)
    {
        // The first non-loopback IPv4 address is taken, and IPv6 addresses are ignored.
        return adapter.GetIPProperties().UnicastAddresses
                   .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))?.Address
               ?? throw new InvalidOperationException(IpNotFoundMessage);
    }
}
