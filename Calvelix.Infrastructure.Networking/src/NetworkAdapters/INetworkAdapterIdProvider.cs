/*
 * Returns, as a list, the GUIDs of the network adapters in a given NetworkAdapterTypes category.
 */
using System;
using System.Collections.Generic;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;

namespace Calvelix.Infrastructure.Networking.NetworkAdapters;

public interface INetworkAdapterIdProvider
{
    public List<Guid> GetNetworkAdaptersIds(NetworkAdapterTypes networkAdapterType);
}
