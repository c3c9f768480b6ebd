/*
 * A workflow context with two init-only lists of per-adapter DNS addresses: the current settings
 * and the updated ones.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface IUpdateNetworkAdapter
{
  List<NetworkAdapterDnsIpAddresses> UpdatedNetworkAdapterSettings { get; init; }
  List<NetworkAdapterDnsIpAddresses> CurrentNetworkAdapterSettings { get; init; }
}
