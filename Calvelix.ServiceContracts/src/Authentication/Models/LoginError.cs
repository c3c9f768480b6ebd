/*
 * Lists login failure codes, with the snake_case strings that EnumMember assigns for
 * serialization. Unknown has value 0 and so is the default.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.Authentication.Models;

public enum LoginError
{
  [EnumMember(Value = "unknown")]
  Unknown,
  [EnumMember(Value = "two_factor_required")]
  TwoFactorAuthenticationRequired,
  [EnumMember(Value = "too_many_attempts")]
  TooManyAttempts,
  [EnumMember(Value = "network_unreachable")]
  NetworkUnreachable,
}
