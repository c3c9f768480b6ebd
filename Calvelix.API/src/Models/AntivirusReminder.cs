/*
 * Pairs an identifier with an optional reminder date, which is read from the JSON key
 * thirdPartyExpiration.
 */
using System;
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class AntivirusReminder
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("thirdPartyExpiration")]
        public DateTime? ReminderDate { get; set; }
    }
}
