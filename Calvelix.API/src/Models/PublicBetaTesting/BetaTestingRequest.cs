/*
 * Wraps the beta settings under "settings"; the property is required but may be set to null.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PublicBetaTesting;

public record BetaTestingRequest
{
    [JsonProperty("settings")]
    public required BetaTestingSettingsRequest? Settings { get; init; }
}
