/*
 * Creates strategies for manual connections over OpenVPN TCP and UDP; no WireGuard variant is
 * declared here.
 */
using Calvelix.Service.Features.VpnConnection.Protocols;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public interface IManualProtocolFactory
    {
        IVpnProtocolStrategy CreateManualOpenVpnTcpStrategy();

        IVpnProtocolStrategy CreateManualOpenVpnUdpStrategy();
    }
}
