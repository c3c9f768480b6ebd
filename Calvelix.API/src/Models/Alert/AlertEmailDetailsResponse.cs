using System;
using Newtonsoft.Json;

namespace Calvelix.API.Models.Alert
{
    /// <summary>
    /// An email registered for breach alerts. Status is the API's text, for example "confirmed".
    /// </summary>
    public class AlertEmailDetailsResponse
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
