/*
 * Error body whose "children" object nests the password field's errors.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.PasswordChange;

public class Errors
{
    [JsonProperty("children")] public InnerErrors? InnerErrors { get; set; }
}
