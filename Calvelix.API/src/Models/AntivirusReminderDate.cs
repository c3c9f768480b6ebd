/*
 * Holds only the optional reminder date under thirdPartyExpiration; the empty constructor lets a
 * serializer create it, and the other constructor sets the date directly.
 */
using System;
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
    public class AntivirusReminderDate
    {
        public AntivirusReminderDate() { }
        
        public AntivirusReminderDate(DateTime? reminderDate)
        {
            ReminderDate = reminderDate;
        }
        
        [JsonProperty("thirdPartyExpiration")]
        public DateTime? ReminderDate { get; set; }
    }
}
