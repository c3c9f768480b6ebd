/*
 * Turns an adapter kind into the list of GUIDs of the network adapters of that kind.
 */
using Calvelix.Service.Features.WebContentBlocker.Enums;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public interface INetworkAdapterIdProvider
{
  List<Guid> GetNetworkAdaptersIds(NetworkAdapterTypes networkAdapterType);
}
