/*
 * Tracks local network state: whether a network is available, the IPv4 address, gateway and
 * interface index of the main physical adapter, and the IPv4 address of the Calvelix VPN adapter.
 * Initialize and every system address change call UpdateNetworkState. That method refreshes
 * availability and then compares the main and VPN adapters against the stored values. A changed
 * main IPv4 publishes NetworkChanged, a changed VPN IPv4 publishes VpnNetworkChanged, and a new
 * gateway raises DefaultGatewayChanged. IPv4 changes are reported only once a previous value
 * exists, so the first scan stores addresses without publishing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Infrastructure.Networking.Ethernet;
using Calvelix.Utilities;
using Calvelix.Utilities.Network;

namespace Calvelix.Infrastructure.Network;

public sealed class NetworkObserver : INetworkObserver
{
    private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;
    private readonly IWiFiManager _wifiManager;
    private readonly IEthernetService _ethernetService;
    private readonly IEventAggregator _eventAggregator;
    private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    public event Action<DefaultGatewayChanged>? DefaultGatewayChanged;
    public bool IsNetworkAvailable { get; private set; }
   
    public string? MainAdapterIPv4 { get; private set; }
    
    public string? MainAdapterGateway { get; private set; }
    
    /// <summary>
    /// Keeps its last value, 0 before any successful scan, whenever no main adapter is found.
    /// </summary>
    public int MainAdapterIPv4InterfaceIndex { get; private set; }

    /// <summary>
    /// Null until the first scan, and an empty string while no VPN adapter is found.
    /// </summary>
    public string? VpnAdapterIPv4 { get; private set;}

    public NetworkObserver(
        INetworkAvailabilityChecker networkAvailabilityChecker,
        IWiFiManager wifiManager,
        IEthernetService ethernetService,
        IEventAggregator eventAggregator)
    {
        _networkAvailabilityChecker = networkAvailabilityChecker;
        _wifiManager = wifiManager;
        _ethernetService = ethernetService;
        _eventAggregator = eventAggregator;

        // Every system address change reruns the full availability check and adapter scan.
        NetworkChange.NetworkAddressChanged += async (_, _) => await OnNetworkAddressChanged();
        // Availability events set the flag straight from the event, without calling the checker or
        // scanning adapters.
        NetworkChange.NetworkAvailabilityChanged += (_, e) => IsNetworkAvailable = e.IsAvailable;
    }

    public async Task Initialize()
    {
        await UpdateNetworkState();
    }

    /// <summary>
    /// Pairs the checker's connection type with the id that GetConnectionId returns for that type.
    /// </summary>
    public NetworkConnectionDetails GetNetworkConnectionDetails()
    {
        var connectionType = _networkAvailabilityChecker.GetConnectedNetworkType();
        var connectionId = GetConnectionId(connectionType);

        return new NetworkConnectionDetails(connectionType, connectionId);
    }
    
    /// <summary>
    /// Returns the first Ethernet or Wi-Fi adapter that is up and for which IsVirtual is false, in
    /// the order the system lists adapters. Returns null when no adapter qualifies.
    /// </summary>
    public NetworkInterface? GetMainAdapter()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(adapter =>
            {
                var isSupported = adapter.NetworkInterfaceType is NetworkInterfaceType.Ethernet or NetworkInterfaceType.Wireless80211;
                return isSupported && adapter.OperationalStatus == OperationalStatus.Up && !adapter.IsVirtual();
            });
    }
    
    /// <summary>
    /// Subscriptions are forwarded to the static NetworkChange event, so handlers get the raw
    /// system notification, not this class's processed state.
    /// </summary>
    public event NetworkAddressChangedEventHandler? NetworkAddressChanged
    {
        add => NetworkChange.NetworkAddressChanged += value;
        remove => NetworkChange.NetworkAddressChanged -= value;
    }

    /// <summary>
    /// Wired connections are identified by the active Ethernet MAC address and Wi-Fi by its SSID.
    /// Any other type gives null.
    /// </summary>
    private string? GetConnectionId(NetworkTypeValue connectionType)
    {
        return connectionType switch
        {
            NetworkTypeValue.Ethernet => _ethernetService.GetActiveEthernetMACAddress(),
            NetworkTypeValue.WiFi => _wifiManager.GetWiFiSsid(),
            _ => null
        };
    }

    private void UpdateAvailability()
    {
        IsNetworkAvailable = _networkAvailabilityChecker.IsAvailable();
    }

    /// <summary>
    /// The main adapter is checked before the VPN adapter. Each check catches and logs its own
    /// exceptions, so a failure in one does not skip the other.
    /// </summary>
    private async Task CheckForNetworkChanges()
    {
        await CheckMainAdapterChanges();
        await CheckVpnAdapterChanges();
    }

    private async Task CheckMainAdapterChanges()
    {
        try
        {
            var activeAdapter = GetMainAdapter();

            // With no main adapter, every main-adapter property keeps its previous value.
            if (activeAdapter == null)
                return;

            var newIPv4 = GetLocalIpAddress(activeAdapter);
            // Takes the first IPv4 gateway. It is null when the adapter has none, and a null
            // gateway never raises DefaultGatewayChanged.
            var newGateway = activeAdapter.GetIPProperties().GatewayAddresses.FirstOrDefault(g => g.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToString();
            MainAdapterIPv4InterfaceIndex = activeAdapter.GetIPProperties().GetIPv4Properties().Index;

            if (MainAdapterIPv4 != null && MainAdapterIPv4 != newIPv4)
            {
                // The address is set before publishing, so handlers that read MainAdapterIPv4,
                // such as NetworkProfileManager, see the new address.
                MainAdapterIPv4 = newIPv4;
                await NotifyNetworkChanged(newIPv4!);
            }

            // Equals accepts a null stored gateway, so the first gateway seen also raises the
            // event. The property is updated only after the handlers run, so during the event they
            // still read the old value.
            if (newGateway != null && !Equals(MainAdapterGateway, newGateway))
            {
                DefaultGatewayChanged?.Invoke(new DefaultGatewayChanged(newGateway));

                MainAdapterGateway = newGateway;
            }

            // Stores the address on every pass, including the first one.
            MainAdapterIPv4 = newIPv4;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to identify main network adapter.");
        }
    }

    private async Task CheckVpnAdapterChanges()
    {
        try
        {
            var priveLioAdapter = GetCalvelixAdapter();

            if (priveLioAdapter == null)
            {
                // The value is empty rather than null, so when the adapter later appears with an
                // address, the comparison below sees a change and publishes it.
                VpnAdapterIPv4 = string.Empty;

                return;
            }

            var newIPv4 = GetLocalIpAddress(priveLioAdapter);

            if (VpnAdapterIPv4 != null && VpnAdapterIPv4 != newIPv4)
            {
                VpnAdapterIPv4 = newIPv4;

                // The IPv6 address is looked up only when a change is being published.
                var ipv6 = GetIPv6Address(priveLioAdapter);

                await NotifyVpnNetworkChanged(newIPv4!, ipv6);
            }

            VpnAdapterIPv4 = newIPv4;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to identify VPN network adapter.");
        }
    }

    private async Task OnNetworkAddressChanged()
    {
        await UpdateNetworkState();
    }

    private async Task UpdateNetworkState()
    {
        UpdateAvailability();
        await CheckForNetworkChanges();
    }

    private async Task NotifyNetworkChanged(string ipV4)
    {
        // PublishOnCurrentThreadAsync awaits the handlers, so UpdateNetworkState does not finish
        // until they have run.
        await _eventAggregator.PublishOnCurrentThreadAsync(new NetworkChanged(ipV4, ""));
    }

    private async Task NotifyVpnNetworkChanged(string ipV4, string? ipV6)
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new VpnNetworkChanged {IPv4 = ipV4, IPv6 = ipV6});
    }
    
    /// <summary>
    /// The VPN adapter is virtual, up, and has "calvelix" in its name, in any letter case.
    /// </summary>
    private static NetworkInterface? GetCalvelixAdapter()
    {
        // Lowercasing with the invariant culture keeps the name match independent of the user's
        // locale.
        return NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(adapter => adapter.IsVirtual() && adapter.OperationalStatus == OperationalStatus.Up && adapter.Name.ToLower(CultureInfo.InvariantCulture).Contains("calvelix"));
    }

    private static string? GetLocalIpAddress(NetworkInterface adapter)
    {
        // Returns the first non-loopback IPv4 unicast address as text, or null when the adapter
        // has none.
        return adapter.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))?.Address.ToString();
    }

    private static string? GetIPv6Address(NetworkInterface adapter)
    {
        // Returns the first non-loopback IPv6 unicast address as text, or null when there is none.
        return adapter.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6 && !IPAddress.IsLoopback(a.Address))?.Address.ToString();
    }
}
