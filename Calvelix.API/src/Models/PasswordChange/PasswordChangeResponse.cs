/*
 * Response that may carry a top-level "error" message and a nested "errors" tree.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PasswordChange;

public class PasswordChangeResponse
{
    [JsonProperty("error")] public string? Error { get; set; }

    [JsonProperty("errors")] public Errors? Errors { get; set; }
}
