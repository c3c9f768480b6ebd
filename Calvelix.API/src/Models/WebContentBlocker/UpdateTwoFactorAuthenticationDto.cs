/*
 * Request body that switches protection, sent with a two-factor code under the JSON key "otp".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record UpdateTwoFactorAuthenticationDto
{
    [JsonProperty("otp")]
    public required string TwoFactorAuthenticationCode { get; init; }

    [JsonProperty("protection")]
    public required bool IsProtected { get; init; }
}
