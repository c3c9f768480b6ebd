/*
 * Serializes a device's web-blocking configuration to JSON, with each property mapped to a fixed
 * Newtonsoft name. Every property is required, so callers must set all seven in an object
 * initializer.
 */
using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace Calvelix.API.Models.WebContentBlocker;

public record DeviceConfigResponseDto
{
    /// <summary>
    /// This is the record copy constructor used by with-expressions. SetsRequiredMembers tells the
    /// compiler that it fills every required member. Categories is assigned by reference, so the
    /// copy shares the original's list.
    /// </summary>
    [SetsRequiredMembers]
    protected DeviceConfigResponseDto(DeviceConfigResponseDto original)
    {
        Id = original.Id;
        DeviceId = original.DeviceId;
        UserId = original.UserId;
        Categories = original.Categories;
        IsEnabled = original.IsEnabled;
        IsProtected = original.IsProtected;
        State = original.State;
    }
    public DeviceConfigResponseDto()
    {
    }
    [JsonProperty("id")]
    public required Guid Id { get; init; }

    [JsonProperty("deviceId")]
    public required string? DeviceId { get; init; }

    [JsonProperty("userId")]
    public required Guid UserId { get; init; }

    [JsonProperty("categories")]
    public required List<WebCategoryResponseDto> Categories { get; init; }

    [JsonProperty("enabled")]
    public required bool IsEnabled { get; init; }

    [JsonProperty("protection")]
    public required bool IsProtected { get; init; }

    [JsonProperty("state")]
    public required string State { get; init; }
}
