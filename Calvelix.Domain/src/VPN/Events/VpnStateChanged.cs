/*
 * Immutable event describing a VPN state transition. State, protocol and optional location are
 * always set. Session id, manual-connection flag, pause flag, analytics intent and previous state
 * are filled only by the fuller constructor.
 */
namespace Calvelix.Domain.VPN.Events
{
    using System;
    using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
    using Calvelix.Utilities.Functional;
    using Locations;

    /// <summary>
    /// State-change event. The lighter constructor carries no session, pause, analytics label or
    /// manual-connection data; when omitted, intent defaults to false and the reason to Regular.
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

        /// <summary>
        /// Chains to the lighter constructor for the shared fields first, then sets the five
        /// get-only properties, which can be assigned only in a constructor because they have no
        /// setters.
        /// </summary>
        public VpnStateChanged(Guid sessionId, VpnState state, VpnProtocol currentProtocol, Option<Location> location,
            bool isDoneWithIntent, ConnectionReason connectionReason, bool isManualConnection, bool enablingPause,
            ConnectionChangeIntent analyticsLabel, VpnState previousState)
            : this(state, currentProtocol, location, isDoneWithIntent, connectionReason)
        {
            SessionId = sessionId;
            IsManualConnection = isManualConnection;
            EnablingPause = enablingPause;
            AnalyticsLabel = analyticsLabel;
            PreviousState = previousState;
        }

        public VpnState State => state;

        public Option<Location> Location => location;

        public VpnProtocol CurrentProtocol => protocol;

        public bool IsDoneWithIntent => isDoneWithIntent;

        public ConnectionReason ConnectionReason => connectionReason;

        /// <summary>
        /// Stays Guid.Empty when the lighter constructor is used, and the four properties below
        /// also keep their default values in that case.
        /// </summary>
        public Guid SessionId { get; }

        public bool IsManualConnection { get; }

        public bool EnablingPause { get; }

        /// <summary>
        /// Unlike the string label on VpnStateChangedEventArgs, the analytics intent here is the
        /// typed ConnectionChangeIntent.
        /// </summary>
        public ConnectionChangeIntent AnalyticsLabel { get; }

        /// <summary>
        /// Lets a listener see which state the transition came from. It is only meaningful when the
        /// fuller constructor ran.
        /// </summary>
        public VpnState PreviousState { get; }
    }
}
