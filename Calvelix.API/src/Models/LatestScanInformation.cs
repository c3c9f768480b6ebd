using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class LatestScanInformation
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Not nullable: a missing "lastScanDate" gives DateTime.MinValue, not null.
        /// </summary>
        [JsonProperty("lastScanDate")]
        public DateTime LastScanDate { get; set; }

        /// <summary>
        /// Null when the scan found nothing.
        /// </summary>
        [JsonProperty("threatFoundDate")]
        public DateTime? ThreatFoundDate { get; set; }
    }
}
