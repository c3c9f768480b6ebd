/*
 * Carries the state, code verifier and authorization code, each optional and serialized under
 * camel-case JSON keys.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class AccessTokenParameters
    {
        [JsonProperty("state")]
        public string? State { get; set; }

        [JsonProperty("codeVerifier")]
        public string? CodeVerifier { get; set; }

        [JsonProperty("code")]
        public string? Code { get; set; }
    }
}
