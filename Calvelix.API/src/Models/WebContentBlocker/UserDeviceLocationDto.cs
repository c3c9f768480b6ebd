/*
 * Holds an optional country code, country name and city; every field is nullable and can be
 * changed after creation.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record UserDeviceLocationDto
{
    [JsonProperty(PropertyName = "countryCode")]
    public string? CountryCode { get; set; }

    [JsonProperty(PropertyName = "country")]
    public string? Country { get; set; }

    [JsonProperty(PropertyName = "city")]
    public string? City { get; set; }
}
