/*
 * Describes one bypasser type, with its enabled flag and its items, under lower-case JSON names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;

public record BypasserDto
{
    [JsonProperty("type")]
    public required string Type { get; init; }

    [JsonProperty("enabled")]
    public required bool IsEnabled { get; init; }

    /// <summary>
    /// Record equality compares this list by reference, not by its elements.
    /// </summary>
    [JsonProperty("items")]
    public required List<BypasserItemDto> Items { get; init; }
}
