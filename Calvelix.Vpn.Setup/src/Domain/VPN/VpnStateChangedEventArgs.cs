/*
 * EventArgs handed to IListenVpnStateChange listeners such as VpnOnAnalytics and
 * VpnProtocolSettings. It carries the new state, protocol and optional location, plus optional
 * pause, analytics and connection details.
 */
namespace Calvelix.Domain.VPN
{
    using System;
    using Functional;
    using Locations;

    public sealed class VpnStateChangedEventArgs : EventArgs
    {
        private readonly VpnState state;
        private readonly Option<Location> location;
        private readonly VpnProtocol protocol;
        private readonly bool isDoneWithIntent;
        private readonly TimeSpan? pauseDuration;
        private readonly string label;
        private readonly bool enablingPause;
        private readonly ConnectionReason connectionReason;
        private readonly bool isManual;

        /// <summary>
        /// Only state, protocol and location are required. Omitted arguments leave the pause
        /// duration and analytics label null, both flags false and the reason Regular.
        /// </summary>
        public VpnStateChangedEventArgs(VpnState vpnState, VpnProtocol protocol, Option<Location> location,
            bool isDoneWithIntent = false, TimeSpan? pauseDuration = null, string analyticsLabel = null,
            bool enablingPause = false, ConnectionReason connectionReason = ConnectionReason.Regular, bool isManualConnection = false)
        {
            state = vpnState;
            this.location = location;
            this.protocol = protocol;
            this.isDoneWithIntent = isDoneWithIntent;
            this.pauseDuration = pauseDuration;
            this.label = analyticsLabel;
            this.enablingPause = enablingPause;
            this.connectionReason = connectionReason;
            this.isManual = isManualConnection;
        }

        public VpnState State => state;

        public Option<Location> Location => location;

        public VpnProtocol CurrentProtocol => protocol;

        public bool IsDoneWithIntent => isDoneWithIntent;

        /// <summary>
        /// Null means no pause duration was given. The type does not tie this value to
        /// EnablingPause.
        /// </summary>
        public TimeSpan? PauseDuration => pauseDuration;

        /// <summary>
        /// Unlike VpnStateChanged, the analytics label here is a free string and may be null.
        /// </summary>
        public string AnalyticsLabel => label;

        public bool EnablingPause => enablingPause;

        public ConnectionReason ConnectionReason => connectionReason;

        public bool IsManualConnection => isManual;
    }
}
