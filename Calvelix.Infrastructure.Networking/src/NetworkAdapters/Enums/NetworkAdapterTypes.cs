/*
 * Network adapter categories for lookups, plus constant names for two VPN adapters.
 */
namespace Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;

public enum NetworkAdapterTypes
{
    DefaultGatewayAdapter,
    CalvelixWireguardAdapter,
    CalvelixOpenVpnAdapter
}

public static class VpnAdapterNames
{
    public const string Wireguard = "CalvelixWireGuard";
    public const string OpenVpn = "OpenVPN Data Channel Offload for Calvelix";
}
