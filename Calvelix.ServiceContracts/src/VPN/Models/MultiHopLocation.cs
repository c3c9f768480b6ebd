/*
 * Holds one VPN location as a data contract. Every property carries DataMember, so a data-contract
 * serializer reads and writes all eleven of them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models
{
    [DataContract]
    public class MultiHopLocation
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Country { get; set; }
        [DataMember]
        public string ConnectionName { get; set; }
        [DataMember]
        public bool IsCountryUnique { get; set; }
        [DataMember]
        public bool IsOptimal { get; set; }
        [DataMember]
        public int OptimalType { get; set; }
        [DataMember]
        public string OptimalCode { get; set; }
        [DataMember]
        public string WireguardPublicKey { get; set; }
        /// <summary>
        /// Starts as an empty list when the object is built with new, so code filling it can call
        /// Add without a null check.
        /// </summary>
        [DataMember]
        public List<string> ConnectionIps { get; set; } = new List<string>();
    }
}
