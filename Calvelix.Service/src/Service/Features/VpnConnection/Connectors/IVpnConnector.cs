/*
 * Declares the service-level VPN operations. Its three connect calls take the same request types
 * as the three create methods of IVpnConnectionFactory. Pause, exit location and state mirror
 * IVpnConnection, but UpdateExitLocation is async here.
 */
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Connectors
{
    public interface IVpnConnector
    {
        Task Connect(VpnConnectRequest connectRequest);

        Task ConnectManually(VpnConnectManuallyRequest connectRequest);

        Task RecoverConnection(VpnConnectRequest connectRequest);

        Task Disconnect(VpnDisconnectRequest disconnectRequest);

        Task Pause(TimeSpan duration);

        Task DisablePause();

        Task UpdateExitLocation(Location exitLocation);

        VpnConnectionState GetActiveConnectionState();
    }
}
