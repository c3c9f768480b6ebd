/*
 * Declares client-to-server invokes to check whether the bypasser is installed and to install it.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.SplitTunneling;

public interface IBypasserSetupHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> IsBypasserInstalled();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task InstallBypasser();
}
