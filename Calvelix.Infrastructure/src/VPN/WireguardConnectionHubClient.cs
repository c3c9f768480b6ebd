using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.ApplicationCommunication.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Adapters;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Contract = Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Infrastructure.VPN
{
    /// <summary>
    /// The WireGuard connection of the composite connection, run by the service's VPN connection hub.
    /// </summary>
    public sealed class WireguardConnectionHubClient : VpnConnectionHubClient, IWireguardConnection
    {
        public WireguardConnectionHubClient(IVpnConnectionAdapter vpnConnectionAdapter,
                                            IVpnConnectionClient vpnConnectionClient,
                                            IVpnMessageBridgeClient vpnMessageBridgeClient)
            : base(vpnConnectionAdapter, vpnConnectionClient, vpnMessageBridgeClient)
        {
        }

        /// <summary>
        /// WireGuard is reported when the service holds no WireGuard connection.
        /// </summary>
        protected override VpnProtocol DefaultProtocol => VpnProtocol.WireGuard;

        /// <summary>
        /// This overload always asks for WireGuard. The inherited five-argument Connect sends
        /// whatever protocol it is given.
        /// </summary>
        public Task Connect(Location location)
        {
            return Connect(location, VpnProtocol.WireGuard);
        }

        /// <summary>
        /// Only WireGuard messages raise this client's events.
        /// </summary>
        protected override bool IsOwnProtocol(Contract.VpnProtocol protocol) =>
            protocol == Contract.VpnProtocol.WireGuard;
    }
}
