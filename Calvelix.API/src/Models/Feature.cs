/*
 * Maps one feature entry from JSON: status, title, description, vote count, a voted flag and an
 * id.
 */
using System;
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class Feature
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("votes")]
        public int Votes { get; set; }

        [JsonProperty("voted")]
        public bool Voted { get; set; }

        /// <summary>
        /// The "id" value must parse as a Guid, or deserialization fails.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }
    }
}
