/*
 * Data contract for OpenVPN error callbacks, carrying the error together with the Location and
 * VpnState it occurred under.
 */
using Calvelix.ServiceContracts.VPN.Models;
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models
{
    [DataContract]
    public class OpenVpnErrorOccuredArgs
    {
        public OpenVpnErrorOccuredArgs(OpenVpnError error, Location location, VpnState state)
        {
            Error = error;
            Location = location;
            State = state;
        }

        /// <summary>
        /// These serialized members are set only by the constructor or by deserialization, through
        /// the private setters.
        /// </summary>
        [DataMember] public OpenVpnError Error { get; private set; }

        [DataMember] public Location Location { get; private set; }

        [DataMember] public VpnState State { get; private set; }
    }
}
