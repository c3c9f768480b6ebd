/*
 * Picks the DNS server addresses currently in effect, based on the VPN connection state. With no
 * VPN, it reads the default gateway adapter's DNS and falls back to the IPv6 DNS addresses of all
 * adapters. With a VPN and CleanWeb enabled, it returns the fixed CleanWeb resolver list;
 * otherwise it reads the OpenVPN or WireGuard adapter's DNS. Adapter DNS comes from the first
 * matching adapter's preferred and alternative IPv4 addresses plus its DHCP-supplied addresses.
 */
using MediatR;
using NLog;
using Calvelix.Infrastructure.Networking.CleanWeb;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Service.Features.CleanWeb.Queries;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using System.Net;
using System.Net.Sockets;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.VpnConnection.Providers;

public class DnsServerProvider : IDnsServerProvider
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnConnectionStateProvider _vpnConnectionStateProvider;
    private readonly INetworkAdapterService _networkAdapterService;
    private readonly IMediator _mediator;

    public DnsServerProvider(
        IVpnConnectionStateProvider vpnConnectionStateProvider,
        INetworkAdapterService networkAdapterService,
        IMediator mediator)
    {
        _vpnConnectionStateProvider = vpnConnectionStateProvider;
        _networkAdapterService = networkAdapterService;
        _mediator = mediator;
    }

    public async Task<IPAddress[]> GetActiveDnsServers()
    {
        var vpnState = await _vpnConnectionStateProvider.GetVpnConnectionState();
        
        // The CleanWeb query is only sent while a VPN is connected, so when disconnected its
        // setting has no effect on the result.
        if (!vpnState.IsVpnConnected)
        {
            return GetDefaultGatewayAdapterDnsIpAddresses();
        }

        var isCleanWebEnabled = await _mediator.Send(new CleanWebEnabledQuery());

        if (isCleanWebEnabled)
        {
            _logger.Info("Getting CleanWeb resolver address");
            return CleanWebServers.CleanWebDomains;
        }

        // Any connected VPN that is not OpenVPN is treated as WireGuard.
        var networkAdapterType = vpnState.IsOpenVpnConnected
            ? NetworkAdapterTypes.CalvelixOpenVpnAdapter
            : NetworkAdapterTypes.CalvelixWireguardAdapter;
        
        return GetNetworkAdapterDnsAddresses(networkAdapterType);
    }

    private IPAddress[] GetDefaultGatewayAdapterDnsIpAddresses()
    {
        var defaultGatewayAdapterDns = GetNetworkAdapterDnsAddresses(NetworkAdapterTypes.DefaultGatewayAdapter);

        // An empty result from the default gateway adapter switches to the all-adapter list, which
        // keeps only IPv6 addresses; this happens both when no adapter matched and when the
        // adapter had no DNS set.
        return defaultGatewayAdapterDns.Any()
            ? defaultGatewayAdapterDns
            : GetActiveIpv6DnsServers();
    }

    private IPAddress[] GetActiveIpv6DnsServers()
    {
        return _networkAdapterService.GetAllNetworkAdaptersDnsAddresses()
            .Where(a => a.AddressFamily == AddressFamily.InterNetworkV6)
            .ToArray();
    }

    private IPAddress[] GetNetworkAdapterDnsAddresses(NetworkAdapterTypes networkAdapterType)
    {
        var adapterType = _networkAdapterService.GetPrimaryNetworkAdapterConfigurations(new List<NetworkAdapterTypes>
        {
            networkAdapterType
        });

        // A missing adapter of the requested type yields an empty array rather than an error,
        // which is what lets the default gateway path fall back.
        if (!adapterType.Any())
        {
            return Array.Empty<IPAddress>();
        }

        var adapter = adapterType.First();
        
        _logger.Info($"Getting {adapter.NetworkAdapterName} resolver address");

        // With several matches, only the first adapter's addresses are returned, and the rest show
        // up only in this warning.
        if (adapterType.Count > 1)
        {
            _logger.Warn($"Found more than one Network adapter of type: {networkAdapterType}. Adapter {adapter.NetworkAdapterName} default DNS will be used");
        }

        var networkAdapterDnsAddresses = new List<IPAddress>();
        
        if (adapter.PreferredDnsIpAddressIpv4 is not null)
        {
            networkAdapterDnsAddresses.Add(adapter.PreferredDnsIpAddressIpv4);
        }
        
        if (adapter.AlternativeDnsIpAddressIpv4 is not null)
        {
            networkAdapterDnsAddresses.Add(adapter.AlternativeDnsIpAddressIpv4);
        }

        if (adapter.DnsAddressesFromDhcp is not null)
        {
            networkAdapterDnsAddresses.AddRange(adapter.DnsAddressesFromDhcp);
        }
        
        return networkAdapterDnsAddresses.ToArray();
    }
}
