/*
 * Request body that updates a device's blocking settings: whether it is enabled, whether it is
 * protected, and a list of per-category updates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record UpdateDeviceConfigRequestDto
{
    /// <summary>
    /// The JSON key is "otp", not the property name, so JSON callers must send that key.
    /// </summary>
    [JsonProperty("otp")]
    public required string TwoFactorAuthenticationCode { get; init; }

    [JsonProperty("enabled")]
    public required bool IsEnabled { get; init; }

    [JsonProperty("protection")]
    public required bool IsProtected { get; init; }

    [JsonProperty("categories")]
    public required List<UpdateCategoryRequestDto> Categories { get; init; }
}
