/*
 * Declares client-to-server invokes to connect, connect manually, recover a connection and
 * disconnect. It also covers pausing for a duration, ending a pause, changing the exit location
 * and reading the connection state.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Hubs;

public interface IVpnConnectionHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task Connect(VpnConnectRequest request);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task ConnectManually(VpnConnectManuallyRequest request);

  /// <summary>
  /// Takes the same VpnConnectRequest type as Connect, so one request model serves both normal and
  /// recovery connection calls.
  /// </summary>
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task RecoverConnection(VpnConnectRequest request);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task Disconnect(VpnDisconnectRequest request);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task DisablePause();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task Pause(TimeSpan duration);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateExitLocation(Location location);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<VpnConnectionState> GetVpnConnectionState();
}
