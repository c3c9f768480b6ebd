/*
 * Holds the password field's errors, read from the JSON key "password".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PasswordChange;

public class InnerErrors
{
    [JsonProperty("password")] public Password? Password { get; set; }
}
