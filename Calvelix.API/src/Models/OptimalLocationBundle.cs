using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    /// <summary>
    /// Suggested clusters: the best ones for the user's country first, then foreign ones.
    /// </summary>
    public class OptimalLocationBundle
    {
        [JsonProperty("optimal")]
        public List<Location> Optimal { get; set; } = new List<Location>();

        [JsonProperty("foreign")]
        public List<Location> Foreign { get; set; } = new List<Location>();
    }
}
