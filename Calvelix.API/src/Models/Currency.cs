/*
 * Maps a JSON currency: its code and its number of fraction digits.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models;

public record Currency
{
    [JsonProperty("fractionDigits")]  public required int FractionDigits { get; init; }
    [JsonProperty("code")] public required string Code { get; init; }
}
