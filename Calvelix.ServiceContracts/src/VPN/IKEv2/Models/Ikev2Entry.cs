/*
 * Data contract carrying IKEv2 login, location and DNS hosts to the service.
 */
using Calvelix.ServiceContracts.VPN.Models;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.IKEv2.Models
{
    [DataContract]
    public class Ikev2Entry
    {
        [DataMember(IsRequired = true)] public string Username { get; set; }

        [DataMember(IsRequired = true)] public string Password { get; set; }

        [DataMember(IsRequired = true)] public Location Location { get; set; }

        /// <summary>
        /// Required on the wire, so a message without it fails to deserialize; the empty-list
        /// initializer helps only instances built in code, since DataContractSerializer skips it.
        /// </summary>
        [DataMember(IsRequired = true)] public List<IPAddress> DnsHosts { get; set; } = new List<IPAddress>();
    }
}
