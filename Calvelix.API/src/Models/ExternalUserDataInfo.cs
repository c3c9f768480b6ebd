/*
 * Maps a JSON description of an IP address onto properties: its location, its provider, and
 * secured, torrent and restricted flags.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class ExternalUserDataInfo
    {
        [JsonProperty("ip")]
        public string Ip { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("secured")]
        public bool Secured { get; set; }

        /// <summary>
        /// The JSON key "torrent" fills IsTorrentFriendly, so the property name differs from the
        /// key.
        /// </summary>
        [JsonProperty("torrent")]
        public bool IsTorrentFriendly { get; set; }

        [JsonProperty("isp")]
        public string Isp { get; set; }

        [JsonProperty("restricted")]
        public bool IsRestricted { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }
    }
}
