/*
 * Maps the nested stats object to integer counts of pending and awarded referrals.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Referral;

public record ReferralStats
{
    [JsonProperty("pending")] public required int Pending { get; init; }
    [JsonProperty("awarded")] public required int Awarded { get; init; }
}
