/*
 * Reads and writes the IPv4 DNS servers of network adapters. Names, gateways and DHCP data come
 * from System.Net.NetworkInformation, while DNS lists go through WMI. The adapter Guid is looked
 * up in Win32_NetworkAdapter to get its Index, and that Index selects the
 * Win32_NetworkAdapterConfiguration object whose DNSServerSearchOrder is read or replaced with
 * SetDNSServerSearchOrder. The id provider decides which adapter ids belong to each adapter type.
 */
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using NetTools;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Utilities.Network;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public class NetworkAdapterService : INetworkAdapterService
{
  private readonly IManagementObjectQuery _managementObjectQuery;
  private readonly INetworkAdapterHelper _networkAdapterHelper;
  private readonly INetworkAdapterIdProvider _networkAdapterIdProvider;

  public NetworkAdapterService(IManagementObjectQuery managementObjectQuery, INetworkAdapterHelper networkAdapterHelper, INetworkAdapterIdProvider networkAdapterIdProvider)
  {
    _managementObjectQuery = managementObjectQuery;
    _networkAdapterHelper = networkAdapterHelper;
    _networkAdapterIdProvider = networkAdapterIdProvider;
  }

  public List<NetworkAdapterConfiguration> GetNetworkAdapterConfigurations(NetworkAdapterTypes networkAdapterType) =>
    GetNetworkAdapterConfigurations([networkAdapterType]);

  /// <summary>
  /// Each type expands to zero or more adapter ids, and each id becomes one configuration tagged
  /// with that type. If an adapter has gone between the id lookup and the build,
  /// GetNetworkAdapterConfiguration throws and the whole call fails.
  /// </summary>
  public List<NetworkAdapterConfiguration> GetNetworkAdapterConfigurations(IEnumerable<NetworkAdapterTypes> networkAdapterTypes) =>
    networkAdapterTypes
      .SelectMany(type => _networkAdapterIdProvider.GetNetworkAdaptersIds(type).Select(id => GetNetworkAdapterConfiguration(id, type)))
      .ToList();

  public List<NetworkAdapterConfiguration> GetPrimaryNetworkAdapterConfigurations(IEnumerable<NetworkAdapterTypes> networkAdapterTypes) =>
    GetNetworkAdapterConfigurations(networkAdapterTypes)
      .Where(configuration => HasIpv4Gateway(FindNetworkInterface(configuration.NetworkAdapterId)))
      .ToList();

  /// <summary>
  /// Throws when no adapter has the id.
  /// </summary>
  public NetworkAdapterConfiguration GetNetworkAdapterConfiguration(Guid networkInterfaceId, NetworkAdapterTypes networkAdapterType)
  {
    var networkInterface = FindNetworkInterface(networkInterfaceId)
      ?? throw new InvalidOperationException($"Failed to find the network adapter by id {networkInterfaceId}");
    // The preferred and alternative DNS come from the first two WMI DNSServerSearchOrder entries,
    // while DnsAddressesFromDhcp below comes from the interface's IP properties.
    var dns = GetNetworkAdapterDnsIpAddress(networkInterfaceId);
    var properties = networkInterface.GetIPProperties();

    return new NetworkAdapterConfiguration
    {
      NetworkAdapterId = networkInterfaceId,
      NetworkAdapterName = networkInterface.Name,
      NetworkAdapterType = networkAdapterType,
      PreferredDnsIpAddressIpv4 = dns.PreferredDnsIpAddressIpv4,
      AlternativeDnsIpAddressIpv4 = dns.AlternativeDnsIpAddressIpv4,
      // With DHCP on, the adapter's DNS servers are the ones DHCP gave it.
      DnsAddressesFromDhcp = properties.GetIPv4Properties()?.IsDhcpEnabled == true
        ? properties.DnsAddresses.Where(a => a.AddressFamily == AddressFamily.InterNetwork).ToArray()
        : null,
      ProfilesConfigurations = []
    };
  }

  public Task UpdateNetworkAdapterConfigurations(NetworkAdapterConfiguration configuration)
  {
    // Reading the current WMI record first supplies the adapter Index that the update needs. The
    // record copy then replaces only the two DNS fields, and the write happens synchronously, so
    // the returned task is already complete.
    var current = GetNetworkAdapterDnsIpAddress(configuration.NetworkAdapterId);
    UpdateNetworkAdapterDnsIpAddress(current with
    {
      PreferredDnsIpAddressIpv4 = configuration.PreferredDnsIpAddressIpv4,
      AlternativeDnsIpAddressIpv4 = configuration.AlternativeDnsIpAddressIpv4
    });

    return Task.CompletedTask;
  }

  /// <summary>
  /// DNS servers of every adapter that is Up, with duplicates removed by address equality; IPv6
  /// servers are kept.
  /// </summary>
  public IPAddress[] GetAllNetworkAdaptersDnsAddresses() =>
    NetworkInterface.GetAllNetworkInterfaces()
      .Where(networkInterface => networkInterface.OperationalStatus == OperationalStatus.Up)
      .SelectMany(networkInterface => networkInterface.GetIPProperties().DnsAddresses)
      .Distinct()
      .ToArray();

  public NetworkInterface? GetSystemMainNetworkAdapter() =>
    GetMainNetworkAdapters().FirstOrDefault(HasIpv4Gateway);

  /// <summary>
  /// Interfaces whose Id does not parse as a Guid are skipped instead of throwing.
  /// </summary>
  private static NetworkInterface? FindNetworkInterface(Guid id) =>
    NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(networkInterface => Guid.TryParse(networkInterface.Id, out var interfaceId) && interfaceId == id);

  private static bool HasIpv4Gateway(NetworkInterface? networkInterface) =>
    networkInterface?.GetIPProperties().GatewayAddresses
      .Any(gateway => gateway.Address.AddressFamily == AddressFamily.InterNetwork && !gateway.Address.Equals(IPAddress.Any)) == true;

  public List<NetworkAdapterDnsIpAddresses> GetNetworkAdaptersDnsIpAddresses(List<Guid> networkAdapterId)
  {
    // Makes one WMI lookup per id, in input order, and throws on the first id that has no WMI
    // adapter.
    return networkAdapterId.Select(adapterId => GetNetworkAdapterDnsIpAddress(adapterId)).ToList();
  }

  private NetworkAdapterDnsIpAddresses GetNetworkAdapterDnsIpAddress(Guid adapterId)
  {
    var networkAdapter = GetNetworkAdapterByGuid(adapterId);
    // The Index links the adapter to its configuration row. A missing adapter, or an Index value
    // that is not a uint, throws.
    uint networkAdapterIndex = networkAdapter?["Index"] is uint index ? index : throw new InvalidOperationException($"Failed to find the network adapter by id {adapterId}");
    ManagementObject? networkAdapterConfig = GetNetworkAdapterConfigurationByIndex(networkAdapterIndex);
    // A missing configuration row or a value that is not a string array gives null, which makes
    // both addresses below null.
    string[]? adapterDnsArray = networkAdapterConfig?["DNSServerSearchOrder"] as string[];

    var adapterDnsSafe = new
    {
      AdapterId = adapterId,
      PreferredDnsIpAddress = adapterDnsArray is { Length: > 0 }
                              && IPAddress.TryParse(adapterDnsArray[0], out IPAddress? preferredDns)
        ? preferredDns
        : null,
      AlternativeDnsIpAddress = adapterDnsArray is { Length: > 1 }
                                && IPAddress.TryParse(adapterDnsArray[1], out IPAddress? alternativeDns)
        ? alternativeDns
        : null
    };

    var data = new NetworkAdapterDnsIpAddresses
    {
      NetworkAdapterId = adapterId,
      NetworkAdapterIndex = networkAdapterIndex,
      PreferredDnsIpAddressIpv4 = adapterDnsSafe.PreferredDnsIpAddress,
      AlternativeDnsIpAddressIpv4 = adapterDnsSafe.AlternativeDnsIpAddress
    };

    return data;
  }

  public IpEndpoint? GetDnsListenerIpEndpoint()
  {
    const int port = 53;

    var range = new IPAddressRange(IPAddress.Parse("127.0.0.2"), IPAddress.Parse("127.0.0.255"));
    IPAddress? ipv4 = _networkAdapterHelper.FindUnusedIpAddress(range, true, port);

    if (ipv4 == null)
    {
      return null;
    }

    return new IpEndpoint
    {
      IpAddress = ipv4,
      Port = port
    };
  }

  public void UpdateNetworkAdapterDnsIpAddress(NetworkAdapterDnsIpAddresses networkAdapterDnsIpAddresses)
  {
    // The row is found by the stored Index, not by Guid, so the Index must come from an earlier
    // read such as GetNetworkAdapterDnsIpAddress.
    ManagementObject? targetAdapter = GetNetworkAdapterConfigurationByIndex(networkAdapterDnsIpAddresses.NetworkAdapterIndex);

    if (targetAdapter == null)
    {
      throw new InvalidOperationException("Can't update network adapter because it was not found.");
    }

    ManagementBaseObject param = CreateDnsParameter(targetAdapter, networkAdapterDnsIpAddresses.PreferredDnsIpAddressIpv4, networkAdapterDnsIpAddresses.AlternativeDnsIpAddressIpv4 ?? networkAdapterDnsIpAddresses.PreferredDnsIpAddressIpv4);

    ManagementBaseObject outParams = targetAdapter.InvokeMethod("SetDNSServerSearchOrder", param, null);
    // SetDNSServerSearchOrder reports success as a ReturnValue of 0; any other code, or a value
    // that is not a uint, throws.
    if(outParams["ReturnValue"] is not uint returnValue || returnValue != 0)
    {
      throw new InvalidOperationException("Network Adapter was not updated");
    }
  }

  public List<NetworkInterface> GetMainNetworkAdapters()
  {
    NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
    // Keeps Ethernet or Wi-Fi interfaces that are Up and not virtual, in system order. The id
    // provider uses their names for the default-gateway category.
    var wiFiAndLanAndEthernetsInterfaces = networkInterfaces
      .Where(networkInterface => (networkInterface.NetworkInterfaceType is NetworkInterfaceType.Ethernet or NetworkInterfaceType.Wireless80211)
                  && networkInterface.OperationalStatus == OperationalStatus.Up
                  && !networkInterface.IsVirtual())
      .ToList();

    return wiFiAndLanAndEthernetsInterfaces;
  }

  private static ManagementBaseObject CreateDnsParameter(ManagementObject targetAdapter, IPAddress? dns, IPAddress? alternativeDns)
  {
    ManagementBaseObject param = targetAdapter.GetMethodParameters("SetDNSServerSearchOrder");
    // With both addresses null, the parameter becomes null instead of an array holding two nulls.
    if (dns == null && alternativeDns == null)
    {
      param["DNSServerSearchOrder"] = null;
      return param;
    }

    // Two entries are always sent here; if only one address is set, the other entry is null.
    param["DNSServerSearchOrder"] = new[]
    {
      dns?.ToString(),
      alternativeDns?.ToString()
    };
    return param;
  }

  private ManagementObject? GetNetworkAdapterByGuid(Guid guid)
  {
    // The doubled braces are literal, so the Guid's default hyphenated text is wrapped in braces
    // inside the quoted filter.
    string query = $"SELECT * FROM Win32_NetworkAdapter WHERE GUID = '{{{guid}}}'";
    var adapters = _managementObjectQuery.ManagementBaseObjectQuery(query);

    return adapters.Select(adapter => adapter as ManagementObject).FirstOrDefault();
  }

  private ManagementObject? GetNetworkAdapterConfigurationByIndex(uint index)
  {
    // Index is numeric, so it is written unquoted; the first matching row is returned, or null
    // when there is none.
    string query = $"SELECT * FROM Win32_NetworkAdapterConfiguration WHERE Index = {index}";
    var adapterConfigurations = _managementObjectQuery.ManagementBaseObjectQuery(query);

    IEnumerable<ManagementObject?> managementObjects = adapterConfigurations.Select(configuration => configuration as ManagementObject);

    return managementObjects.FirstOrDefault();
  }
}
