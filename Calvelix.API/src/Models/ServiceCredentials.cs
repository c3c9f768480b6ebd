using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    /// <summary>
    /// The user name and password the VPN protocols authenticate with.
    /// </summary>
    public class ServiceCredentials
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
