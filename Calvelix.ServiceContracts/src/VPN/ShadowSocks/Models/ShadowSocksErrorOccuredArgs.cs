/*
 * Data contract sent with ShadowSocks error callbacks, pairing a ShadowSocksError with the
 * Location it concerns; values come only from the constructor or deserialization.
 */
using Calvelix.ServiceContracts.VPN.Models;
using System.Runtime.Serialization;
namespace Calvelix.ServiceContracts.VPN.ShadowSocks.Models
{
    [DataContract]
    public class ShadowSocksErrorOccuredArgs
    {
        public ShadowSocksErrorOccuredArgs(ShadowSocksError error, Location location)
        {
            Error = error;
            Location = location;
        }
        [DataMember]
        public ShadowSocksError Error { get; private set; }
        [DataMember]
        public Location Location { get; private set; }
    }
}
