/*
 * EventArgs form of a VPN error report for standard .NET event handlers. It holds the same six
 * kinds of values as VpnErrorOccurred, but every value is fixed at construction and exposed
 * read-only.
 */
namespace Calvelix.Domain.VPN
{
    using System;
    using Functional;
    using Locations;

    public sealed class VpnErrorOccuredEventArgs : EventArgs
    {
        private readonly VpnError vpnError;
        private readonly int errorCode;
        private readonly string errorMessage;
        private readonly VpnState vpnState;
        private readonly VpnProtocol protocol;
        /// <summary>
        /// Location is wrapped in Option, so an absent location is explicit and handlers match on
        /// it instead of checking for null.
        /// </summary>
        private readonly Option<Location> location;

        public VpnErrorOccuredEventArgs(VpnError vpnError, int errorCode, string errorMessage, VpnState vpnState,
            VpnProtocol protocol, Option<Location> location)
        {
            this.vpnError = vpnError;
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
            this.vpnState = vpnState;
            this.protocol = protocol;
            this.location = location;
        }

        public VpnError VpnError => vpnError;

        public int ErrorCode => errorCode;

        public string ErrorMessage => errorMessage;

        public VpnState VpnState => vpnState;

        public VpnProtocol VpnProtocol => protocol;

        /// <summary>
        /// No default is supplied, so callers must pass an Option even when there is no location.
        /// </summary>
        public Option<Location> Location => location;
    }
}
