/*
 * Lists location kinds with EnumMember strings. All are lowercase or snake_case except Generic,
 * which serializes capitalized.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models;

public enum LocationType
{
  [EnumMember(Value = "Generic")]
  Generic,
  [EnumMember(Value = "multi_hop")]
  MultiHop,
  [EnumMember(Value = "static")]
  Static,
  [EnumMember(Value = "obfuscated")]
  Obfuscated,
  [EnumMember(Value = "dedicated_ip")]
  DedicatedIp,
  [EnumMember(Value = "custom")]
  Custom
}
