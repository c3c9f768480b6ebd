/*
 * Lists external login failure codes. EnumMember maps each one to the lowercase snake_case string
 * used by serializers that honour that attribute.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.Authentication.Models;

public enum ExternalLoginError
{
  /// <summary>
  /// Unknown is first, so it has value 0 and an unset field reads as Unknown.
  /// </summary>
  [EnumMember(Value = "unknown")]
  Unknown,
  [EnumMember(Value = "cancelled")]
  Cancelled,
  [EnumMember(Value = "two_factor_required")]
  TwoFactorAuthenticationRequired,
  [EnumMember(Value = "too_many_attempts")]
  TooMannyAttempts,
  [EnumMember(Value = "bad_request")]
  BadRequest,
  /// <summary>
  /// UserNotFound serializes as not_found, not as a string that follows the member name.
  /// </summary>
  [EnumMember(Value = "not_found")]
  UserNotFound,
  [EnumMember(Value = "lock_issue")]
  LockIssue,
  [EnumMember(Value = "external_auth_provider_exception")]
  ExternalAuthenticationProviderException,
  [EnumMember(Value = "create_account_user_not_found")]
  CreateAccountUserNotFound,
  [EnumMember(Value = "api_exception")]
  ApiException,
  [EnumMember(Value = "no_login_code")]
  NoLoginCode,
  [EnumMember(Value = "state_mismatch")]
  StateMismatch,
}
