/*
 * Pairs a VPN protocol with its display name and makes instances equal by protocol alone, so two
 * wrappers built from the same protocol count as the same item.
 */
using Calvelix.Application.Resources;
using Calvelix.Domain.VPN;

namespace Calvelix.Features.ManualConnect;

public class ManualConnectionProtocol
{
    public ManualConnectionProtocol(VpnProtocol protocol)
    {
        Protocol = protocol;

        // Only the two OpenVPN variants get a name; for any other protocol, ProtocolName stays
        // null.
        switch (protocol)
        {
            case VpnProtocol.OpenVpnTcp:
                ProtocolName = UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Tcp;
                break;

            case VpnProtocol.OpenVpnUdp:
                ProtocolName = UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Udp;
                break;
        }
    }

    public VpnProtocol Protocol { get; }
    public string ProtocolName { get; }

    public override bool Equals(object? obj)
    {
        // If the argument is null or another type, the right side is null and the result is false;
        // otherwise the two enum values are compared.
        return Equals(Protocol, (obj as ManualConnectionProtocol)?.Protocol);
    }

    public override int GetHashCode()
    {
        // Agrees with Equals: equal instances share a protocol, so they also share a hash code.
        return Protocol.GetHashCode();
    }
}
