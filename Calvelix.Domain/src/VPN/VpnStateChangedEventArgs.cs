/*
 * Read-only payload for a VPN state transition: the new and previous state, protocol and optional
 * location, plus pause, analytics and intent details.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.VPN;

public sealed class VpnStateChangedEventArgs : EventArgs
{
    /// <summary>
    /// With only the first three arguments given, it describes a regular, non-manual transition
    /// from Disconnected with no pause, label or finished intent.
    /// </summary>
    public VpnStateChangedEventArgs(
        VpnState vpnState, 
        VpnProtocol protocol,
        Option<Location> location,
        bool isDoneWithIntent = false,
        TimeSpan? pauseDuration = null,
        string? analyticsLabel = null,
        bool enablingPause = false,
        ConnectionReason connectionReason = ConnectionReason.Regular,
        bool isManualConnection = false,
        VpnState previousVpnState = VpnState.Disconnected)
    {
        State = vpnState;
        Location = location;
        CurrentProtocol = protocol;
        IsDoneWithIntent = isDoneWithIntent;
        PauseDuration = pauseDuration;
        AnalyticsLabel = analyticsLabel;
        EnablingPause = enablingPause;
        ConnectionReason = connectionReason;
        IsManualConnection = isManualConnection;
        // Defaults to Disconnected whenever the caller does not pass the earlier state.
        PreviousState = previousVpnState;
    }

    public VpnState State { get; }
    public VpnState PreviousState { get; }
    public Option<Location> Location { get; }
    public VpnProtocol CurrentProtocol { get; }
    public bool IsDoneWithIntent { get; }
    /// <summary>
    /// Null unless the transition involves a pause with a known length.
    /// </summary>
    public TimeSpan? PauseDuration { get; }
    public string? AnalyticsLabel { get; }
    public bool EnablingPause { get; }
    public ConnectionReason ConnectionReason { get; }
    public bool IsManualConnection { get; }
}
