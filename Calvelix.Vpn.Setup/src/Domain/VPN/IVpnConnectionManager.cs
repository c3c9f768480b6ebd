/*
 * Higher-level connection contract that exposes the current VpnState, the pause state and the most
 * recent Location or ManualLocation as properties. Events report state, errors, percentage, retry
 * count, connect and disconnect DomainExceptions, and pause state and countdown. Connect,
 * ConnectManually and Disconnect default to ConnectionReason.Regular. The pause calls match
 * IPauseVpnClient by name, but here EnablePauseAsync also takes an event label.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Locations;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Domain.VPN
{
    public interface IVpnConnectionManager
    {
        VpnState VpnState { get; }

        PauseStates PauseVpnState { get; }

        /// <summary>
        /// Paired with MostRecentManualLocation; IsManualConnection tells which of the two applies.
        /// </summary>
        Location MostRecentLocation { get; }

        ManualLocation MostRecentManualLocation { get; }

        bool IsManualConnection { get; }

        event EventHandler<MostRecentLocationChangedArgs> MostRecentLocationChanged;

        event EventHandler<VpnStateChangedEventArgs> StateChanged;
        event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured;
        event EventHandler<int> StatePercentageChanged;

        event EventHandler<int> VpnStateRetryCountChanged;

        event EventHandler<DomainException> ConnectExceptionOccured;
        event EventHandler<DomainException> DisconnectExceptionOccured;

        event EventHandler<StateChanged> OnPauseVpnStateChanged;

        event EventHandler<PauseVpnCountdownUpdated> OnPauseVpnCountdownChanged;

        Task Connect(Location location, string analyticsLabel, ConnectionReason connectionReason = ConnectionReason.Regular);

        Task ConnectManually(ManualLocation location, string eventLabel, ConnectionReason connectionReason = ConnectionReason.Regular);

        Task EnablePauseAsync(TimeSpan duration, string eventLabel);

        Task DisablePauseAsync();

        Task CancelPauseAsync();

        /// <summary>
        /// Unlike Disconnect, this call takes a specific Location. isUserInput defaults to false in
        /// both.
        /// </summary>
        Task TryDisconnectFrom(Location location, string analyticsLabel, bool isUserInput = false);

        Task Disconnect(string analyticsLabel, bool isUserInput = false, ConnectionReason connectionReason = ConnectionReason.Regular);

        Task FireVpnStateChangedFromServerStatus();

        Task<Location> GetValidatedMostRecentLocation();

        /// <summary>
        /// The only synchronous method here; every other method returns a Task.
        /// </summary>
        bool IsPauseVpnDisabled();
    }
}
