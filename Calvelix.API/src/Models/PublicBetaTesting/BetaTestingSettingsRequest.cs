/*
 * A single required flag, read from the JSON key "beta" into IsActive.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PublicBetaTesting;

public record BetaTestingSettingsRequest
{
    [JsonProperty("beta")]
    public required bool IsActive { get; init; }
}
