/*
 * Maps a JSON object with keys platform, version, id, createdAt and updatedAt onto properties
 * through Newtonsoft.Json attributes, parsing both timestamps as DateTime.
 */
using System;
using Newtonsoft.Json;

namespace BrivaRia.Models
{
    public class DiagnosticsResponse
    {
        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }
    }
}
