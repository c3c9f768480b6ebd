namespace Calvelix.Domain.VPN.Events
{
    using Functional;
    using Locations;

    /// <summary>
    /// Lighter state-change event with no pause, analytics label or manual-connection data. When
    /// omitted, intent defaults to false and the reason to Regular.
    /// </summary>
    public class VpnStateChanged
    {
        private readonly VpnState state;
        private readonly Option<Location> location;
        private readonly VpnProtocol protocol;
        private readonly bool isDoneWithIntent;
        private readonly ConnectionReason connectionReason;

        public VpnStateChanged(VpnState state, VpnProtocol currentProtocol, Option<Location> location,
            bool isDoneWithIntent = false, ConnectionReason connectionReason = ConnectionReason.Regular)
        {
            this.state = state;
            this.protocol = currentProtocol;
            this.location = location;
            this.isDoneWithIntent = isDoneWithIntent;
            this.connectionReason = connectionReason;
        }

        public VpnState State => state;

        public Option<Location> Location => location;

        public VpnProtocol CurrentProtocol => protocol;

        public bool IsDoneWithIntent => isDoneWithIntent;

        public ConnectionReason ConnectionReason => connectionReason;
    }
}
