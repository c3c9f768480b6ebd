/*
 * Produces IVpnConnection instances asynchronously: two from a VpnConnectRequest, one fresh and
 * one recovered, and one from a VpnConnectManuallyRequest. A fresh connect and a recovery
 * therefore share the same request type.
 */
using Calvelix.Service.Features.VpnConnection.Connectors;
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public interface IVpnConnectionFactory
    {
        Task<IVpnConnection> CreateVpnConnectionWithLocation(VpnConnectRequest request);

        Task<IVpnConnection> CreateVpnConnectionWithManualLocation(VpnConnectManuallyRequest request);

        Task<IVpnConnection> RecoverVpnConnectionWithLocation(VpnConnectRequest request);
    }
}
