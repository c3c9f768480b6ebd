/*
 * Lists three power transitions whose serialized strings, set by EnumMember, match the member
 * names exactly.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.Common.PowerProfile.Models;

public enum PowerState
{
  [EnumMember(Value = "ResumeAutomatic")]
  ResumeAutomatic,
  [EnumMember(Value = "ResumeSuspend")]
  ResumeSuspend,
  [EnumMember(Value = "Suspend")]
  Suspend,
}
