/*
 * Looks up the GUIDs of the network adapters that belong to a requested adapter category. For
 * DefaultGatewayAdapter it collects the names of active physical Ethernet and Wi-Fi interfaces.
 * For each Calvelix tunnel category it uses one fixed adapter name. The names are then matched
 * case-insensitively against the interfaces from the injected provider, and each match's Id is
 * parsed into a Guid.
 */
using System.Net.NetworkInformation;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Utilities.Network;

namespace Calvelix.Infrastructure.Networking.NetworkAdapters;

public class NetworkAdapterIdProvider : INetworkAdapterIdProvider
{
    private readonly INetworkInterfaceProvider _networkInterfaceProvider;

    public NetworkAdapterIdProvider(INetworkInterfaceProvider networkInterfaceProvider)
    {
        _networkInterfaceProvider = networkInterfaceProvider;
    }

    public List<Guid> GetNetworkAdaptersIds(NetworkAdapterTypes networkAdapterType)
    {
        var networkAdapterNames = new List<string>();

        // Any enum value without a case leaves the name list empty, so an empty list is returned.
        switch (networkAdapterType)
        {
            case NetworkAdapterTypes.DefaultGatewayAdapter:
                var activeAdapters = GetActiveMainNetworkAdapters();
                networkAdapterNames.AddRange(activeAdapters.Select(x => x.Name));
                break;
            case NetworkAdapterTypes.CalvelixWireguardAdapter:
                networkAdapterNames.Add("CalvelixWireGuard");
                break;
            case NetworkAdapterTypes.CalvelixOpenVpnAdapter:
                networkAdapterNames.Add("OpenVPN Data Channel Offload for Calvelix");
                break;
        }

        return GetNetworkAdaptersIdsByNames(networkAdapterNames);
    }

    private List<Guid> GetNetworkAdaptersIdsByNames(List<string> adapterNames)
    {
        // Returning early skips enumerating the system's interfaces when there is nothing to
        // match.
        if (!adapterNames.Any())
        {
            return new List<Guid>();
        }
        
        var availableAdapters =
            _networkInterfaceProvider.GetAllNetworkInterfaces()
                .OfType<NetworkInterface>();

        // A name with no matching interface gives null, which OfType drops, so the result can be
        // shorter than the name list. If two interfaces share a name, both resolve to the first
        // one's Id.
        var targetAdapters = 
            adapterNames.Select(adapterName =>
                    availableAdapters.FirstOrDefault(adapter => adapter.Name.Equals(adapterName,
                        StringComparison.OrdinalIgnoreCase)))
                .OfType<NetworkInterface>();

        // The Guid constructor throws FormatException if an interface Id is not in GUID format.
        return targetAdapters.Select(targetAdapter => new Guid(targetAdapter.Id)).ToList();
    }

    /// <summary>
    /// An interface qualifies only if it is Up, is Ethernet or Wireless80211, and is not flagged by
    /// IsVirtual.
    /// </summary>
    private List<NetworkInterface> GetActiveMainNetworkAdapters()
    {
        return _networkInterfaceProvider.GetAllNetworkInterfaces()
            .Where(adapter =>
            (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
             adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) &&
            adapter.OperationalStatus == OperationalStatus.Up &&
            !adapter.IsVirtual()).ToList();
    }
}
