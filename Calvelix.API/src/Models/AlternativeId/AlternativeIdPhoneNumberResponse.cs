using Newtonsoft.Json;

namespace Calvelix.API.Models.AlternativeId;

public class AlternativeIdPhoneNumberResponse
{
    [JsonProperty("id")]
    public Guid Id { get; set; }

    [JsonProperty("userId")]
    public Guid UserId { get; set; }

    [JsonProperty("country")]
    public string Country { get; set; }

    [JsonProperty("number")]
    public string Number { get; set; }

    /// <summary>
    /// Both flags are plain bools, so an absent field reads as false, not null.
    /// </summary>
    [JsonProperty("changeAvailable")]
    public bool ChangeAvailable { get; set; }

    [JsonProperty("servicesEnabled")]
    public bool ServicesEnabled { get; set; }
}
