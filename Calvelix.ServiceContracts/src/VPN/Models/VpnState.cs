/*
 * Lists five connection states, each serialized under its own name. Connected comes first, so it
 * is the default value 0.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models;

public enum VpnState
{
  [EnumMember(Value = "Connected")]
  Connected,
  [EnumMember(Value = "Connecting")]
  Connecting,
  [EnumMember(Value = "Reconnecting")]
  Reconnecting,
  [EnumMember(Value = "Disconnecting")]
  Disconnecting,
  [EnumMember(Value = "Disconnected")]
  Disconnected
}
