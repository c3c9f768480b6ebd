/*
 * Declares a client-to-server setter and getter for one boolean enabled flag, both as invoke
 * calls.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.CleanWeb.Hubs;

public interface ICleanWebSettingsHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateIsCleanWebEnabled(bool isEnabled);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> GetIsCleanWebIsEnabled();
}
