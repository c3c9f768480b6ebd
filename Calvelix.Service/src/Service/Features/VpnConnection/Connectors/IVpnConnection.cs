/*
 * Declares the lifecycle of a connection identified by a Guid: connect and disconnect with a
 * reason and an intent, a timed pause and its cancellation, connection cancel, exit location
 * update, and a state query.
 */
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Connectors
{
    public interface IVpnConnection
    {
        Guid ConnectionId { get; }

        Task Connect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent);

        Task Disconnect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent);

        Task Pause(TimeSpan duration);

        Task DisablePause();

        void CancelConnection();

        void UpdateExitLocation(Location exitLocation);

        /// <summary>
        /// The Models. prefix resolves through the enclosing
        /// Calvelix.Service.Features.VpnConnection namespace.
        /// </summary>
        Models.VpnConnectionState GetState();
    }
}
