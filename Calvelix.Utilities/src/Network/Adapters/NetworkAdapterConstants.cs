/*
 * Fixed element counts for the ByValArray fields marshalled in IpAdapterAddresses.
 */
namespace Calvelix.Utilities.Network.Adapters;

public static class NetworkAdapterConstants
{
    public const int MaxAddressLength = 8;
    public const int MaxDhcpv6DuidLength = 130;
}
