using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class User
    {
        /// <summary>
        /// Id is text here, while the other models type their ids as Guid.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("daysAfterSignup")]
        public int DaysAfterSignup { get; set; }

        [JsonProperty("subscription")]
        public string Subscription { get; set; }

        /// <summary>
        /// Null when the API sends no expiry.
        /// </summary>
        [JsonProperty("expirationDate")]
        public DateTime? ExpirationDate { get; set; }

        [JsonProperty("twoFactorAuth")]
        public bool TwoFactorAuth { get; set; }

        [JsonProperty("verified")]
        public bool IsVerified { get; set; }

        /// <summary>
        /// Empty rather than null when the API omits the list.
        /// </summary>
        [JsonProperty("availableFeatures")]
        public List<string> AvailableFeatures { get; set; } = new List<string>();

        /// <summary>
        /// Null when the payload has no "serviceCredentials" object.
        /// </summary>
        [JsonProperty("serviceCredentials")]
        public ServiceCredentials ServiceCredentials { get; set; }
    }
}
