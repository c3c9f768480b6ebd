/*
 * Turns an adapter category into the Guids of matching network interfaces. The default-gateway
 * category takes its names from the adapter service's main adapters, while each tunnel category
 * maps to one fixed adapter name. The names are then matched case-insensitively against the
 * system's interfaces, and each match's Id is parsed as a Guid.
 */
using System.Net.NetworkInformation;
using Calvelix.Service.Features.WebContentBlocker.Enums;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public class NetworkAdapterIdProvider : INetworkAdapterIdProvider
{
  private const string WireguardNetworkAdapterName = "CalvelixWireGuard";
  private const string OpenVpnNetworkAdapterName = "OpenVPN Data Channel Offload for Calvelix";
  private readonly INetworkAdapterService _networkAdapterService;

  public NetworkAdapterIdProvider(INetworkAdapterService networkAdapterService)
  {
    _networkAdapterService = networkAdapterService;
  }

  public List<Guid> GetNetworkAdaptersIds(NetworkAdapterTypes networkAdapterType)
  {
    List<string> networkAdapterNames = new();
    // A type outside these three cases leaves the name list empty, so the result is an empty list.
    switch (networkAdapterType)
    {
      case NetworkAdapterTypes.DefaultGatewayAdapter:
        List<NetworkInterface> networkInterfaces = _networkAdapterService.GetMainNetworkAdapters();
        networkAdapterNames.AddRange(networkInterfaces.Select(adapter => adapter.Name));
        break;
      case NetworkAdapterTypes.CalvelixWireguardAdapter:
        networkAdapterNames.Add(WireguardNetworkAdapterName);
        break;
      case NetworkAdapterTypes.CalvelixOpenVpnAdapter:
        networkAdapterNames.Add(OpenVpnNetworkAdapterName);
        break;
    }

    return GetNetworkAdaptersIdsByNames(networkAdapterNames);
  }

  private static List<Guid> GetNetworkAdaptersIdsByNames(List<string> adapterNames)
  {
    if (!adapterNames.Any())
    {
      return new List<Guid>();
    }

    var result = new List<Guid>();

    foreach (var adapterName in adapterNames)
    {
      // The interface list is read again for each name. A name with no matching interface is
      // skipped, so the result can be shorter than the name list.
      var networkInterface = NetworkInterface.GetAllNetworkInterfaces()
        .FirstOrDefault(candidate => candidate.Name.Equals(adapterName, StringComparison.OrdinalIgnoreCase));
      if (networkInterface != null)
      {
        // new Guid(string) throws FormatException if the interface Id is not Guid text.
        result.Add(new Guid(networkInterface.Id));
      }
    }

    return result;
  }
}
