/*
 * Maps a JSON money value: the amount as text plus its currency.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models;

public record Cash
{
    [JsonProperty("amount")] public required string Amount { get; init; }
    [JsonProperty("currency")] public required Currency Currency { get; init; }
}
