/*
 * Declares client-to-server invokes to turn on app-based split tunneling, using two IP strings, an
 * app list and a reverse flag, and to turn it off.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.SplitTunneling;

public interface IAppSplitTunnelHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task EnableAppSplitTunnel(string mainIp, string tunnelIp, string[] apps, bool isReverse);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task DisableAppSplitTunnel();
}
