using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class UserCredentials
    {
        public UserCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        /// <summary>
        /// Get-only properties still serialize, so both go out as "username" and "password".
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; }

        [JsonProperty("password")]
        public string Password { get; }
    }

    public class UserAuthorizationHash
    {
        [JsonProperty("hash")]
        public string Hash { get; set; }
    }
}
