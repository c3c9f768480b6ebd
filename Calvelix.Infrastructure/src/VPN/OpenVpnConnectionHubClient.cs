using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.ApplicationCommunication.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Adapters;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Contract = Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Infrastructure.VPN
{
    /// <summary>
    /// The OpenVPN (TCP or UDP) connection of the composite connection, run by the service's VPN
    /// connection hub.
    /// </summary>
    public sealed class OpenVpnConnectionHubClient : VpnConnectionHubClient, IOpenVpnConnection
    {
        public OpenVpnConnectionHubClient(IVpnConnectionAdapter vpnConnectionAdapter,
                                          IVpnConnectionClient vpnConnectionClient,
                                          IVpnMessageBridgeClient vpnMessageBridgeClient)
            : base(vpnConnectionAdapter, vpnConnectionClient, vpnMessageBridgeClient)
        {
        }

        protected override VpnProtocol DefaultProtocol => VpnProtocol.OpenVpnUdp;

        protected override bool IsOwnProtocol(Contract.VpnProtocol protocol) =>
            protocol is Contract.VpnProtocol.OpenVpnTcp or Contract.VpnProtocol.OpenVpnUdp;
    }
}
