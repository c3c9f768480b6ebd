/*
 * Declares client-to-server invokes to enable IP split tunneling for a list of addresses, given an
 * IPv4 interface index and a gateway, and to disable it.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.SplitTunneling;

public interface IIpSplitTunnelingHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task EnableIpSplitTunnel(string[] ips, int ipv4InterfaceIndex, string gatewayAddress);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task DisableIpSplitTunnel();
}
