/*
 * Describes one device of a user as a record whose properties are init-only and all marked
 * required, so any object initializer in C# must set every one of them. Newtonsoft.Json maps each
 * property to a camelCase key. Location appears in two forms: flat Country and City strings, and
 * the FirstLocation and LastLocation objects, whose fields may be null.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record UserDeviceInfoResponseDto
{
    [JsonProperty(PropertyName = "userId")]
    public required string UserId { get; init; }
    [JsonProperty(PropertyName = "name")]
    public required string Name { get; init; }
    [JsonProperty(PropertyName = "deviceId")]
    public required string DeviceId { get; init; }
    [JsonProperty(PropertyName = "deviceBrand")]
    public required string DeviceBrand { get; init; }
    [JsonProperty(PropertyName = "deviceModel")]
    public required string DeviceModel { get; init; }
    [JsonProperty(PropertyName = "platform")]
    public required string Platform { get; init; }
    [JsonProperty(PropertyName = "build")]
    public required string Build { get; init; }
    [JsonProperty(PropertyName = "version")]
    public required string Version { get; init; }
    [JsonProperty(PropertyName = "country")]
    public required string Country { get; init; }
    [JsonProperty(PropertyName = "city")]
    public required string City { get; init; }
    /// <summary>
    /// Antivirus and Current are plain bools, so they always hold true or false and never null.
    /// </summary>
    [JsonProperty(PropertyName = "antivirus")]
    public required bool Antivirus { get; init; }
    [JsonProperty(PropertyName = "type")]
    public required string Type { get; init; }
    [JsonProperty(PropertyName = "current")]
    public required bool Current { get; init; }
    [JsonProperty(PropertyName = "lastActiveAt")]
    public required DateTime LastActiveAt { get; init; }
    /// <summary>
    /// Both locations reuse UserDeviceLocationDto, whose fields are nullable, unlike the
    /// non-nullable Country and City strings above.
    /// </summary>
    [JsonProperty(PropertyName = "firstLocation")]
    public required UserDeviceLocationDto FirstLocation { get; init; }
    [JsonProperty(PropertyName = "lastLocation")]
    public required UserDeviceLocationDto LastLocation { get; init; }
    /// <summary>
    /// Id is a Guid, while UserId and DeviceId are kept as strings.
    /// </summary>
    [JsonProperty(PropertyName = "id")]
    public required Guid Id { get; init; }
    [JsonProperty(PropertyName = "createdAt")]
    public required DateTime CreatedAt { get; init; }
    [JsonProperty(PropertyName = "updatedAt")]
    public required DateTime UpdatedAt { get; init; }
}
