/*
 * Converts the VpnProtocol enum to the integer codes that KillSwitch passes to the firewall and
 * the settings store, e.g. WireGuard gives 5; any unlisted value throws
 * InvalidEnumArgumentException.
 */
using System.ComponentModel;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.KillSwitch.Mappers;

public static class VpnProtocolMappings
{
    public static int ToVpnProtocolCode(this VpnProtocol protocol)
    {
        return protocol switch
        {
            VpnProtocol.OpenVpnTcp => 2,
            VpnProtocol.OpenVpnUdp => 3,
            VpnProtocol.WireGuard => 5,
            VpnProtocol.Automatic => 0,
            _ => throw new InvalidEnumArgumentException("Invalid protocol value", (int)protocol, protocol.GetType())
        };
    }
}
