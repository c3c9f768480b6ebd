/*
 * Event that carries an OpenVPN error together with the location and state at that moment; its
 * get-only properties are fixed once it is constructed.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Messaging;
namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models
{
    public class OpenVpnErrorOccurredArgs : IEvent
    {
        public OpenVpnErrorOccurredArgs(OpenVpnError error, Location location, OpenVpnDetailedState state)
        {
            Error = error;
            Location = location;
            State = state;
        }

        public OpenVpnError Error { get; }

        public Location Location { get; }

        public OpenVpnDetailedState State { get; }
    }
}
