/*
 * Identifies one bypasser item by a required id; its name may be null.
 */
using Newtonsoft.Json;

namespace Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;

public record BypasserItemDto
{
    [JsonProperty("name")]
    public string? Name { get; init; }

    [JsonProperty("id")]
    public required string Id { get; init; }
}
