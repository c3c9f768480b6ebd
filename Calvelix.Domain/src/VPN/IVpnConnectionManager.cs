/*
 * Contract for connecting, disconnecting and pausing the VPN, with read-only access to the VPN
 * state, the pause state and the most recent location and manual location. Each connect call takes
 * a ConnectionChangeIntent and a ConnectionReason that defaults to Regular. Each disconnect call
 * takes an intent and an isUserInput flag that defaults to false.
 */
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN;

public interface IVpnConnectionManager
{
    VpnState VpnState { get; }
    PauseStates PauseVpnState { get; }
    Location MostRecentLocation { get; }
    ManualLocation MostRecentManualLocation { get; }
    bool IsManualConnection { get; }

    /// <summary>
    /// Takes no location and, unlike Connect, gives ConnectionReason no default, so callers must
    /// pass one.
    /// </summary>
    Task ConnectToRecentLocation(ConnectionChangeIntent connectionChangeIntent,
        ConnectionReason connectionReason);

    Task Connect(Location location, ConnectionChangeIntent connectionChangeIntent,
        ConnectionReason connectionReason = ConnectionReason.Regular);

    Task ConnectManually(ManualLocation location, ConnectionChangeIntent connectionChangeIntent,
        ConnectionReason connectionReason = ConnectionReason.Regular);

    /// <summary>
    /// The ConnectionChangeIntent parameter is named eventLabel here but has the same type as the
    /// intent in the other calls.
    /// </summary>
    Task EnablePauseAsync(TimeSpan duration, ConnectionChangeIntent eventLabel);
    Task DisablePauseAsync();
    Task CancelPauseAsync(bool forcePause = false);
    Task TryDisconnectFrom(Location location, ConnectionChangeIntent disconnectIntent, bool isUserInput = false);

    Task Disconnect(ConnectionChangeIntent disconnectIntent, bool isUserInput = false,
        ConnectionReason connectionReason = ConnectionReason.Regular);

    /// <summary>
    /// Unlike the MostRecentLocation property, the validated location has to be awaited.
    /// </summary>
    Task<Location> GetValidatedMostRecentLocation();
    VpnProtocol GetCurrentVpnProtocol();
    bool IsPauseVpnDisabled();
}
