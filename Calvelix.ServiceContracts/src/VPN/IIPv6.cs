/*
 * Declares client-to-server invokes that turn IPv6 off or on, either globally or per network
 * adapter, and query its state, reporting outcomes as FluentResults Result values. The two global
 * calls are asynchronous, while the adapter-level calls return Result or Result<bool> directly.
 */
using FluentResults;
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.VPN;

public interface IIPv6
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<Result> TryToDisableIPv6();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<Result> TryToEnableIPv6();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Result TryToDisableIpv6OnNetworkAdapter(Guid adapterId);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Result TryToEnableIpv6OnNetworkAdapter(Guid adapterId);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Result<bool> IsIpv6Enabled(Guid adapterId);
}
