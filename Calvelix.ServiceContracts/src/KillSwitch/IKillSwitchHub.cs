/*
 * Declares client-to-server invoke calls that toggle and query a kill switch, its strict mode and
 * an internet kill. It also reads the current protocol as an int and enables or disables a local
 * network setting.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.KillSwitch;

public interface IKillSwitchHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task SetKillSwitch(bool isEnabled);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> IsKillSwitchEnabled();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> IsInternetKillEnabled();

  /// <summary>
  /// The protocol is passed as a plain int rather than an enum, so caller and server must agree on
  /// the numbering.
  /// </summary>
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task EnableInternetKill(int protocol);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task DisableInternetKill();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task SetStrictKillSwitch(bool isStrict);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<bool> IsStrictKillSwitchEnabled();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<int> GetCurrentProtocol();

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task EnableLocalNetwork();

  /// <summary>
  /// Unlike EnableLocalNetwork, the disable call takes two flags that travel with the request.
  /// </summary>
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection);
}
