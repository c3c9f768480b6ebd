/*
 * Declares one client-to-server invoke that takes no arguments and returns a
 * VpnConnectionStatisticsResponse.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Hubs;

public interface IVpnConnectionStatisticsHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<VpnConnectionStatisticsResponse> GetVpnConnectionStatistics();
}
