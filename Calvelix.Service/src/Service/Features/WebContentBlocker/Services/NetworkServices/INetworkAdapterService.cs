using System.Net;
using System.Net.NetworkInformation;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public interface INetworkAdapterService
{
  void UpdateNetworkAdapterDnsIpAddress(NetworkAdapterDnsIpAddresses networkAdapterDnsIpAddresses);
  /// <summary>
  /// Takes several adapter IDs at once and returns one DNS entry per adapter.
  /// </summary>
  List<NetworkAdapterDnsIpAddresses> GetNetworkAdaptersDnsIpAddresses(List<Guid> networkAdapterId);
  IpEndpoint GetDnsListenerIpEndpoint();
  List<NetworkInterface> GetMainNetworkAdapters();

  /// <summary>
  /// Every adapter of the given types, with its current DNS settings.
  /// </summary>
  List<NetworkAdapterConfiguration> GetNetworkAdapterConfigurations(IEnumerable<NetworkAdapterTypes> networkAdapterTypes);
  List<NetworkAdapterConfiguration> GetNetworkAdapterConfigurations(NetworkAdapterTypes networkAdapterType);
  /// <summary>
  /// Like GetNetworkAdapterConfigurations, but only the adapters that carry an IPv4 default gateway.
  /// </summary>
  List<NetworkAdapterConfiguration> GetPrimaryNetworkAdapterConfigurations(IEnumerable<NetworkAdapterTypes> networkAdapterTypes);
  NetworkAdapterConfiguration GetNetworkAdapterConfiguration(Guid networkInterfaceId, NetworkAdapterTypes networkAdapterType);
  /// <summary>
  /// Sets the adapter's static DNS servers to the configuration's preferred and alternative ones.
  /// </summary>
  Task UpdateNetworkAdapterConfigurations(NetworkAdapterConfiguration configuration);
  /// <summary>
  /// The DNS servers of every adapter that is up.
  /// </summary>
  IPAddress[] GetAllNetworkAdaptersDnsAddresses();
  /// <summary>
  /// The main adapter that carries the IPv4 default gateway, or null.
  /// </summary>
  NetworkInterface? GetSystemMainNetworkAdapter();
}
