/*
 * JSON reply of a DoH query, with its Status code and the "Answer" record array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Calvelix.Infrastructure.DnsService.Models
{
    public record DohDnsAnswer
    {
        [JsonProperty("Status")]
        public int Status { get; set; }

        [JsonProperty("Answer")]
        public List<Answer> Answers { get; set; }
    }
}
