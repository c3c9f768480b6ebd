/*
 * Carries one state string, mapped to the JSON key "state".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class ExternalAuthState
    {
        [JsonProperty("state")]
        public string State { get; set; }
    }
}
