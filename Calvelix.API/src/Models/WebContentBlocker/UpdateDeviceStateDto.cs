/*
 * Request body that carries a new device state as a plain string.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record UpdateDeviceStateDto
{
    [JsonProperty("state")]
    public required string State { get; init; }
}
