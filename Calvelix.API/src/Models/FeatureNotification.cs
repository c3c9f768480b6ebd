/*
 * Pairs a Feature with a notification id, which is kept as a string.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class FeatureNotification
    {
        [JsonProperty("feature")]
        public Feature Feature { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
