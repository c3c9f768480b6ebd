using System;
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record CreateDeviceConfigRequestDto
{
    [JsonProperty("deviceId")]
    public required string DeviceId { get; init; }

    [JsonProperty("enabled")]
    public required bool IsEnabled { get; init; }

    [JsonProperty("protection")]
    public required bool IsProtected { get; init; }

    /// <summary>
    /// required stops this from being left out but still allows an empty array.
    /// </summary>
    [JsonProperty("categories")]
    public required Guid[] CategoryIds { get; init; }

    [JsonProperty("state")]
    public required string State { get; init; }

    /// <summary>
    /// Sent as "otp" together with the rest of the new config.
    /// </summary>
    [JsonProperty("otp")]
    public required string TwoFactorAuthenticationCode { get; init; }
}
