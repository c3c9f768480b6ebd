/*
 * Maps the referral config JSON, which carries the payout a referrer may earn.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Referral;

public record ReferralConfigResponse
{
    [JsonProperty("possiblePayout")] public required Cash PossiblePayout { get; init; }
}
