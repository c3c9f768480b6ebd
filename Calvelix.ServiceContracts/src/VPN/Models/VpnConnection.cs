/*
 * A serializable snapshot of one VPN connection: its location, state, protocol number and whether
 * it follows a dropped connection.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models
{
    [DataContract]
    public class VpnConnection
    {
        /// <summary>
        /// reconnectAfterDrop defaults to false; private setters mean only this constructor or the
        /// serializer assigns the values.
        /// </summary>
        public VpnConnection(Location location, OpenVpnDetailedState state, int protocol, bool reconnectAfterDrop = false)
        {
            Location = location;
            State = state;
            Protocol = protocol;
            ReconnectAfterDrop = reconnectAfterDrop;
        }

        [DataMember]
        public Location Location { get; private set; }

        [DataMember]
        public OpenVpnDetailedState State { get; private set; }

        [DataMember]
        public int Protocol { get; private set; }

        [DataMember]
        public bool ReconnectAfterDrop { get; private set; }
    }
}
