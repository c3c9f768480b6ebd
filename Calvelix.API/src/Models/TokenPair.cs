using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    /// <summary>
    /// The tokens a login or renewal answers with. RequiresTwoFactorAuth tells that the tokens
    /// still wait for the two-factor code to be activated.
    /// </summary>
    public class TokenPair
    {
        [JsonProperty("token")]
        public string AccessToken { get; set; }

        [JsonProperty("renewToken")]
        public string RenewToken { get; set; }

        [JsonProperty("twoFactorAuthRequired")]
        public bool RequiresTwoFactorAuth { get; set; }
    }
}
