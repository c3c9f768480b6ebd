/*
 * Handles VpnServiceStarted by bringing the machine's network state back to a baseline. It
 * attempts to restore DHCP DNS servers, removes the WireGuard service, reinstates the internet
 * block when strict kill switch is configured, and tries to enable IPv6. The handler subscribes
 * itself in its constructor, so it must be resolved before the event is published.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.ServiceContracts.KillSwitch;
using Calvelix.Infrastructure.Networking.CleanWeb;
using Calvelix.ServiceContracts.VPN;
using Calvelix.Messaging;
using Calvelix.ServiceContracts;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.SystemProcesses;
using System.Net.NetworkInformation;
using Calvelix.Utilities.Network.Adapters;
using Calvelix.Service.VPN.Wireguard.Service;

namespace Calvelix.Service.ProcessManagers;

public partial class VpnServiceStartupManager : IHandle<VpnServiceStarted>
{
    private readonly INetworkInterfaceProvider _networkInterfaceProvider;
    private readonly IProcessHelper _processHelper;
    private readonly IWireguardService _wireguardService;
    private readonly IKillSwitchHub _iKillSwitchHub;
    private readonly IIPv6 _ipV6;

    public VpnServiceStartupManager(IEventAggregator eventAggregator, 
        INetworkInterfaceProvider networkInterfaceProvider,
        IProcessHelper processHelper,
        IWireguardService wireguardService,
        IKillSwitchHub iKillSwitchHub,
        IIPv6 ipV6)
    {
        _networkInterfaceProvider = networkInterfaceProvider;
        _processHelper = processHelper;
        _wireguardService = wireguardService;
        _iKillSwitchHub = iKillSwitchHub;
        _ipV6 = ipV6;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(VpnServiceStarted message, CancellationToken cancellationToken)
    {
        // Steps run in sequence. A WireGuard removal failure is logged and the later steps
        // continue. An exception from the kill switch step ends the handler before IPv6 is
        // touched.
        await TryRestoreDhcpDnsServers();
        await DeleteWireGuardGarbage();
        await EnableStrictKillSwitch();
        await ResetIpV6FirewallRules();
    }

    private async Task DeleteWireGuardGarbage()
    {
        try
        {
            await _wireguardService.Remove();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Deleting WireGuard service failed.");
        }
    }
    
    private async Task EnableStrictKillSwitch()
    {
        bool isStrictKillSwitch = await _iKillSwitchHub.IsStrictKillSwitchEnabled();
        
        // Because & does not short-circuit, both settings are always read. The internet block is
        // applied only when both are true, using the currently stored protocol.
        if (isStrictKillSwitch & await _iKillSwitchHub.IsKillSwitchEnabled())
        {
            int protocol = await _iKillSwitchHub.GetCurrentProtocol();
            await _iKillSwitchHub.EnableInternetKill(protocol);
        }
    }
    
    private async Task ResetIpV6FirewallRules()
    {
        await _ipV6.TryToEnableIPv6();
    }
    
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// IP addresses built from integer values, listed alongside the two CleanWeb server addresses.
    /// </summary>
    private static readonly IPAddress[] _customDnsAddresses =
    [
        new IPAddress(1553963669), new IPAddress(967638178), CleanWebServers.PrimaryCleanWebDomain, CleanWebServers.SecondaryCleanWebDomain
    ];
}
