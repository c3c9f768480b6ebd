/*
 * Holds WireGuard connection settings in a mutable record for DataContractSerializer; every member
 * except the last two is a nullable data member, so unset values serialize as null.
 */
using System.Runtime.Serialization;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VPN.Wireguard;

[DataContract]
public record WireguardConfig
{
    [DataMember]
    public Location? Location { get; set; }
    [DataMember]
    public Keypair? Keypair { get; set; }
    [DataMember]
    public string? AnycastServerEndpoint { get; set; }
    [DataMember]
    public string? AnycastPubKey { get; set; }
    [DataMember]
    public string? WireguardPublicKey { get; set; }
    [DataMember]
    public string? Address { get; set; }
    [DataMember]
    public string? Dns { get; set; }
    [DataMember]
    public string? AllowedIps { get; set; }
    [DataMember]
    public string? Endpoint { get; set; }
    /// <summary>
    /// Not a data member, so serialization drops it and a deserialized copy holds zero.
    /// </summary>
    public int AdapterAvailabilityCheckRetryCount { get; set; }
    public bool LegacyIsPostQuantumSecureEnabled { get; set; }  = false;
}
