using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    /// <summary>
    /// A server cluster as the locations endpoints list it. ConnectionIps may hold encrypted
    /// values; the location builder decrypts them.
    /// </summary>
    public class Location
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("connectionName")]
        public string ConnectionName { get; set; }

        [JsonProperty("connectionIps")]
        public List<ConnectionIp> ConnectionIps { get; set; } = new List<ConnectionIp>();

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("load")]
        public int Load { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; } = new List<string>();

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("pubKey")]
        public string WireguardPublicKey { get; set; }

        /// <summary>
        /// The entry hop of a multi-hop cluster; null for a single-hop one.
        /// </summary>
        [JsonProperty("transitCluster")]
        public Location TransitLocation { get; set; }

        /// <summary>
        /// Set to false on cached entries that the latest list no longer holds.
        /// </summary>
        [JsonProperty("available")]
        public bool IsAvailable { get; set; } = true;
    }

    public class ConnectionIp
    {
        [JsonProperty("entry")]
        public ConnectionIpEntry Entry { get; set; }
    }

    public class ConnectionIpEntry
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
