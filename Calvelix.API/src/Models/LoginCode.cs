using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    /// <summary>
    /// A code shown to the user for signing in on another device; valid for ExpiresAfter seconds.
    /// </summary>
    public class LoginCode
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("hash")]
        public string Hash { get; set; }

        [JsonProperty("expiresAfter")]
        public int ExpiresAfter { get; set; }
    }
}
