/*
 * Builds ProtocolContext objects: manual OpenVPN TCP and UDP contexts with no options, and OpenVPN
 * TCP, OpenVPN UDP and WireGuard contexts that take automatic and restricted flags.
 */
using Calvelix.Service.Features.VpnConnection.Contexts;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public interface IProtocolContextFactory
    {
        ProtocolContext CreateManualOpenVpnTcpProtocolContext();

        ProtocolContext CreateManualOpenVpnUdpProtocolContext();

        ProtocolContext CreateOpenVpnTcpProtocolContext(
            bool isAutomatic,
            bool isRestricted);

        ProtocolContext CreateOpenVpnUdpProtocolContext(
            bool isAutomatic,
            bool isRestricted);

        /// <summary>
        /// The only async builder here, so callers must await it, while the OpenVPN builders return
        /// directly.
        /// </summary>
        Task<ProtocolContext> CreateWireGuardProtocolContext(
            bool isAutomatic,
            bool isRestricted);
    }
}
