/*
 * List of error message strings for the password field, under "errors".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PasswordChange;

public class Password
{
    [JsonProperty("errors")] public List<string>? Errors { get; set; }
}
