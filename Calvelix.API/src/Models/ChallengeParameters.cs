/*
 * Carries one optional code challenge string under codeChallenge.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class ChallengeParameters
    {
        [JsonProperty("codeChallenge")]  
        public string? CodeChallenge { get; set; }
    }
}
