/*
 * Maps the referral status JSON into a link, nested pending and awarded stats, and integer bonus
 * and tier values.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Referral;

public record ReferralResponse
{
    [JsonProperty("link")] public required string Link { get; init; }
    [JsonProperty("stats")] public required ReferralStats Stats { get; init; }
    [JsonProperty("bonus")] public required int Bonus { get; init; }
    [JsonProperty("tier")] public required int Tier { get; init; }
}
