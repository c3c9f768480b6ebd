/*
 * Creates protocol strategies with no arguments; the automatic and WireGuard strategies are async,
 * while the OpenVPN TCP and UDP strategies are synchronous.
 */
using Calvelix.Service.Features.VpnConnection.Protocols;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public interface IProtocolFactory
    {
        Task<IVpnProtocolStrategy> CreateAutomaticStrategy();

        Task<IVpnProtocolStrategy> CreateWireguardStrategy();

        IVpnProtocolStrategy CreateOpenVpnTcpStrategy();

        IVpnProtocolStrategy CreateOpenVpnUdpStrategy();
    }
}
