/*
 * Request body that renames a user's device; the JSON key for the new name is "name".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record UpdateUserDeviceNameRequestDto
{
    [JsonProperty("name")]
    public required string Name { get; init; }
}
