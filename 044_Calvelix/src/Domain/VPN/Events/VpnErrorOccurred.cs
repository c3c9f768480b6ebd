namespace Calvelix.Domain.VPN.Events
{
    using Functional;
    using Locations;

    /// <summary>
    /// Event counterpart of VpnErrorOccuredEventArgs with the same six fields, but not derived from
    /// EventArgs. Location is an Option and may hold no value.
    /// </summary>
    public class VpnErrorOccurred
    {
        private readonly VpnError vpnError;
        private readonly int errorCode;
        private readonly string errorMessage;
        private readonly VpnState vpnState;
        private readonly VpnProtocol protocol;
        private readonly Option<Location> location;

        public VpnErrorOccurred(VpnError vpnError, int errorCode, string errorMessage, VpnState vpnState,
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

        public Option<Location> Location => location;
    }
}
