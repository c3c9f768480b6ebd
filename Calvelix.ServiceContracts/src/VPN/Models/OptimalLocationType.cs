/*
 * Lists ways to choose a location, serialized as lowercase strings. Fastest is first, so it is the
 * default value 0.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models;

public enum OptimalLocationType
{
  [EnumMember(Value = "fastest")]
  Fastest,
  [EnumMember(Value = "nearest")]
  Nearest,
  [EnumMember(Value = "preferred")]
  Preferred,
  [EnumMember(Value = "none")]
  None
}
