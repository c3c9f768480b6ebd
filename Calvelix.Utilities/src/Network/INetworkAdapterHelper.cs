namespace Calvelix.Utilities.Network;

using Adapters;
using System.Net;
using NativeTypes;
using NetTools;

public interface INetworkAdapterHelper
{
    /// <summary>
    /// The family picks IPv4, IPv6 or both, matching the native family values 2, 23 and 0.
    /// </summary>
    IList<AdapterMetadata> GetAdapterAddresses(AdapterFamily family);

    /// <summary>
    /// Returns null when no adapter has the given name.
    /// </summary>
    AdapterMetadata? GetNetworkInterface(string name);

    /// <summary>
    /// Gets a single host IP address that's not currently in use on the system.
    /// </summary>
    /// <param name="addressToCheckRange">The IP address range to check against</param>
    /// <param name="port">Optional port number to check</param>
    /// <param name="checkUdp">Check against UDP connections?</param>
    /// <returns>IP address not in use, or null if not found</returns>
    IPAddress? FindUnusedIpAddress(IPAddressRange addressToCheckRange, bool checkUdp, int port = 0);
}
