/*
 * Event pairing a WireguardError with a Location, both set once in the constructor.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard.Models;

namespace Calvelix.ServiceContracts.VPN.Wireguard.Models
{
    public class WireguardErrorOccurredArgs : IEvent 
    {
        public WireguardErrorOccurredArgs(WireguardError error, Location location)
        {
            Error = error;
            Location = location;
        }

        /// <summary>
        /// Setters are private, so outside code can only read Error and Location.
        /// </summary>
        public WireguardError Error { get; private set; }
        public Location Location { get; private set; }
    }
}
