/*
 * Request body carrying the new password, its confirmation and the old password, each a nullable
 * string.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PasswordChange;

public class PasswordChangeRequest
{
    [JsonProperty("password")] public string? Password { get; set; }

    [JsonProperty("confirmPassword")] public string? ConfirmPassword { get; set; }

    [JsonProperty("oldPassword")] public string? OldPassword { get; set; }
}
