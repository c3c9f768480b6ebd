/*
 * Data contract sent with IKEv2 error callbacks, pairing the error with the Location it concerns;
 * private setters mean only the constructor or deserialization sets them.
 */
using Calvelix.ServiceContracts.VPN.Models;
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.IKEv2.Models
{
    [DataContract]
    public class Ikev2ErrorOccuredArgs
    {
        public Ikev2ErrorOccuredArgs(Ikev2Error error, Location location)
        {
            Error = error;
            Location = location;
        }
        [DataMember]
        public Ikev2Error Error { get; private set; }
        [DataMember]
        public Location Location { get; private set; }
    }
}
