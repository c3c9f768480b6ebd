/*
 * Immutable pair of a network type and a network id. Neither value is validated.
 */
using Calvelix.Utilities.Network;

namespace Calvelix.Domain.Network;

public sealed class NetworkConnectionDetails
{
    public NetworkConnectionDetails(NetworkTypeValue networkType, string networkId)
    {
        NetworkId = networkId;
        NetworkType = networkType;
    }

    public NetworkTypeValue NetworkType { get; }

    public string NetworkId { get; }
}
