using System.Net.NetworkInformation;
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
}
