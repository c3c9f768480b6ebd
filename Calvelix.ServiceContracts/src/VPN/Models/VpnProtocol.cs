/*
 * Gives each protocol an explicit number, with gaps at 1 and 4, so casts between int and
 * VpnProtocol must use these values.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models;

public enum VpnProtocol
{
  [EnumMember(Value = "automatic")]
  Automatic = 0,
  
  [EnumMember(Value = "open_vpn_tcp")]
  OpenVpnTcp = 2,
  
  [EnumMember(Value = "open_vpn_udp")]
  OpenVpnUdp = 3,
  
  [EnumMember(Value = "wireguard")]
  WireGuard = 5
}
