/*
 * Event carrying the details of a VPN error: its kind, numeric code and message, the VPN state and
 * protocol at that moment, and an optional location.
 */
namespace Calvelix.Domain.VPN.Events
{
    using Calvelix.Utilities.Functional;
    using Locations;

    public class VpnErrorOccurred
    {
        /// <summary>
        /// Leaves every property at its default, so callers can fill values through the init
        /// accessors in an object initializer instead.
        /// </summary>
        public VpnErrorOccurred()
        {
        }

        public VpnErrorOccurred(VpnError vpnError, int errorCode, string errorMessage, VpnState vpnState,
            VpnProtocol protocol, Option<Location> location)
        {
            VpnError = vpnError;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            VpnState = vpnState;
            VpnProtocol = protocol;
            Location = location;
        }

        public VpnError VpnError { get; init; }

        public int ErrorCode { get; init; }

        public string ErrorMessage { get; init; }

        public VpnState VpnState { get; init; }

        public VpnProtocol VpnProtocol { get; init; }

        public Option<Location> Location { get; init; }
    }
}
