/*
 * Declares one client-to-server invoke that passes a PowerState value to the server and returns no
 * result.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.Common.PowerProfile.Models;

namespace Calvelix.ServiceContracts.Common.PowerProfile.Hubs;

public interface IPowerStateHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdatePowerProfile(PowerState state);
}
