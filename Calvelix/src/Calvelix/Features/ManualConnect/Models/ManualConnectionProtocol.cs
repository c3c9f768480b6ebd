/*
 * Pairs a VpnProtocol with its display name for protocol selection. Equality and hash code depend
 * only on the protocol. Two separately created instances for the same protocol therefore compare
 * equal, and a DistinctUntilChanged property holding one treats the other as no change.
 */
using Calvelix.Application.Resources;
using Calvelix.Domain.VPN;

namespace Calvelix.Features.ManualConnect.Models
{
    public class ManualConnectionProtocol
    {
        public ManualConnectionProtocol(VpnProtocol protocol)
        {
            Protocol = protocol;
            ProtocolName = ToProtocolName(protocol);
        }

        public VpnProtocol Protocol { get; }

        public string ProtocolName { get; }

        public override bool Equals(object? obj)
        {
            // Null or another type gives null on the right side, which never equals the boxed
            // protocol, so the result is false.
            return Equals(Protocol, (obj as ManualConnectionProtocol)?.Protocol);
        }

        public override int GetHashCode()
        {
            return Protocol.GetHashCode();
        }

        private static string ToProtocolName(VpnProtocol protocol)
        {
            // Only the two OpenVPN variants get a name; any other protocol shows an empty string.
            return protocol switch
            {
                VpnProtocol.OpenVpnTcp => UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Tcp,
                VpnProtocol.OpenVpnUdp => UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Udp,
                _ => string.Empty,
            };
        }
    }
}
