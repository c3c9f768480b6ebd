using Newtonsoft.Json;

namespace Calvelix.API.Models.Alert
{
    public class AlertEmail
    {
        /// <summary>
        /// The JSON name "email", not the property name, is what the API receives.
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
