/*
 * Data contract with the location, DNS hosts as strings, password and port for a ShadowSocks
 * connection.
 */
using Calvelix.ServiceContracts.VPN.Models;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.ShadowSocks.Models
{
    [DataContract]
    public class ShadowSocksEntry
    {
        [DataMember(IsRequired = true)] public Location Location { get; set; }

        /// <summary>
        /// Every member is required on the wire, and this initializer does not run during
        /// deserialization, so a missing list fails instead of defaulting to empty.
        /// </summary>
        [DataMember(IsRequired = true)] public List<string> DnsHosts { get; set; } = new List<string>();

        [DataMember(IsRequired = true)] public string Password { get; set; }

        [DataMember(IsRequired = true)] public int Port { get; set; }
    }
}
