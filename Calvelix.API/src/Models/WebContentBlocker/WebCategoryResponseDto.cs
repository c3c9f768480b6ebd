/*
 * Describes a web category tied to a device and user, with a slug, a type, a bitwise flag and its
 * list of rules. Each rule is a WebCategoryRuleDto holding a value string and a type string.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record WebCategoryResponseDto
{
    [JsonProperty(PropertyName = "deviceId")]
    public required string DeviceId { get; init; }
    [JsonProperty(PropertyName = "id")]
    public required Guid Id { get; init; }
    [JsonProperty(PropertyName = "userId")]
    public required string UserId { get; init; }
    [JsonProperty(PropertyName = "slug")]
    public required string Slug { get; init; }
    [JsonProperty(PropertyName = "type")]
    public required string Type { get; init; }
    /// <summary>
    /// A ulong gives 64 bits, so a flag with the top bit set stays positive here.
    /// </summary>
    [JsonProperty(PropertyName = "bitwiseFlag")]
    public required ulong BitwiseFlag { get; init; }
    [JsonProperty(PropertyName = "name")]
    public required string Name { get; init; }
    [JsonProperty(PropertyName = "rules")]
    public required List<WebCategoryRuleDto> Rules { get; init; }
}

/// <summary>
/// One rule of a category: a required value string paired with a required type string.
/// </summary>
public record WebCategoryRuleDto
{
    [JsonProperty(PropertyName = "value")]
    public required string Value { get; init; }
    [JsonProperty(PropertyName = "type")]
    public required string Type { get; init; }
}
