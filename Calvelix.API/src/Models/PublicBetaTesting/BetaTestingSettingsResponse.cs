/*
 * Same shape as the settings request: a required IsActive flag under the JSON key "beta".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PublicBetaTesting;

public record BetaTestingSettingsResponse
{
    [JsonProperty("beta")]
    public required bool IsActive { get; init; }
}
