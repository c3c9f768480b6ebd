/*
 * Tracks which location the client is effectively connected to across multi-hop transitions. After
 * each accepted change it raises StateChanged with the location, the exit connection name, and the
 * current and previous states. Handle(Location, MultiHopState) follows connection progress
 * reported by the multi-hop feature. Handle(bool, Option<Location>) is the reset path used when a
 * feature is chosen or dropped, and it sets both states to NotConnected. Both handlers drop
 * transitions that would repeat or reorder states, so subscribers get no duplicate events.
 * CurrentConnectedLocation is typed as object, and the getters below accept either a Location or a
 * MultiHopLocation in it.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork
{
    using System;
    using Calvelix.Domain.Locations;
    using Calvelix.Domain.VPN;
    using Calvelix.Utilities.Functional;

    public class ExitLocationStateObserver : IExitLocationStateObserver
    {
        /// <summary>
        /// Location that was current before Handle(bool, ...) switched to a new exit. A later
        /// ConnectToExitFailed reverts to it, and it is cleared once an exit connects or the state
        /// drops to NotConnected.
        /// </summary>
        private object _previousMultiHopLocation;

        /// <summary>
        /// State before the last change. Only the MultiHopState setter and the reset in
        /// Handle(bool, ...) write it, and the filters read it to reject out-of-order transitions.
        /// </summary>
        private MultiHopState _previousMultiHopState;

        private MultiHopState _currentMultiHopState;

        private string _exitConnectionName;

        public event EventHandler<ExitLocationStateChangedEventArgs> StateChanged;

        public MultiHopState MultiHopState
        {
            get
            {
                return _currentMultiHopState;
            }
            // The setter shifts the current state into the previous one, so each assignment
            // records exactly one transition.
            private set
            {
                _previousMultiHopState = _currentMultiHopState;
                _currentMultiHopState = value;
            }
        }
        public object CurrentConnectedLocation { get; private set; }

        public void Handle(Location location, MultiHopState newMultiHopState)
        {
            // A filtered transition returns without changing any state or raising an event.
            if (!ShouldHandleNewState(newMultiHopState))
            {
                return;
            }

            MultiHopState = newMultiHopState;
            // ConnectingToExit has no case, so it updates the state and raises the event but keeps
            // the current location.
            switch (newMultiHopState)
            {
                case MultiHopState.ConnectedToExit:
                    CurrentConnectedLocation = location;
                    _previousMultiHopLocation = null;
                    break;
                case MultiHopState.ConnectToExitFailed:
                    // A failed exit falls back to the location that was current before the switch,
                    // or to the transit location when none was saved.
                    if (_previousMultiHopLocation != null)
                    {
                        CurrentConnectedLocation = _previousMultiHopLocation;
                    }
                    else
                    {
                        CurrentConnectedLocation = location.TransitLocation.Value;
                    }
                    break;
                case MultiHopState.NotConnected:
                    _previousMultiHopLocation = null;
                    CurrentConnectedLocation = location.TransitLocation.Value;
                    break;
            }

            InvokeStateChangedEvent();
        }

        public void Handle(bool isEnabled, Option<Location> location)
        {
            if (ShouldNotHandleNewState(isEnabled, location))
            {
                return;
            }

            // Assigns the fields directly rather than through the setter, so both states become
            // NotConnected instead of shifting.
            _currentMultiHopState = MultiHopState.NotConnected;
            _previousMultiHopState = MultiHopState.NotConnected;
            if (isEnabled && location.HasValue)
            {
                _previousMultiHopLocation = CurrentConnectedLocation;
                CurrentConnectedLocation = location.Value;
                _exitConnectionName = location.Value.ConnectionName;
            }
            else
            {
                CurrentConnectedLocation = null;
                _previousMultiHopLocation = null;
                _exitConnectionName = null;
            }

            InvokeStateChangedEvent();
        }

        public string GetCurrentLocationCode()
        {
            if (CurrentConnectedLocation is Location location)
            {
                return location.Code;
            }

            if (CurrentConnectedLocation is MultiHopLocation multiHopLocation)
            {
                return multiHopLocation.Code;
            }
            return string.Empty;
        }

        public string GetCurrentLocationCountry()
        {
            if (CurrentConnectedLocation is Location location)
            {
                return location.Country;
            }

            if (CurrentConnectedLocation is MultiHopLocation multiHopLocation)
            {
                return multiHopLocation.Country;
            }
            return string.Empty;
        }

        /// <summary>
        /// Rejects three cases: an unchanged state; a ConnectingToExit that does not come straight
        /// after NotConnected; and a ConnectToExitFailed while the current state is NotConnected or
        /// already failed, unless the previous state was NotConnected. Example: after
        /// ConnectingToExit, ConnectedToExit, NotConnected, a ConnectToExitFailed is dropped
        /// because the previous state is ConnectedToExit.
        /// </summary>
        private bool ShouldHandleNewState(MultiHopState newMultiHopState) =>
            MultiHopState != newMultiHopState &&
            !(newMultiHopState == MultiHopState.ConnectingToExit &&
              _previousMultiHopState != MultiHopState.NotConnected) &&
             !(newMultiHopState == MultiHopState.ConnectToExitFailed && (_currentMultiHopState == MultiHopState.NotConnected || _currentMultiHopState == MultiHopState.ConnectToExitFailed) && _previousMultiHopState != MultiHopState.NotConnected);

        /// <summary>
        /// Skips only when both states are NotConnected and nothing would change. That means the
        /// same location with the same connection name, or nothing set when disabling. In any other
        /// state the reset always runs.
        /// </summary>
        private bool ShouldNotHandleNewState(bool isEnabled, Option<Location> location)
        {
            var isLocationValid = isEnabled && location.HasValue;
            if (!(_currentMultiHopState == MultiHopState.NotConnected && _previousMultiHopState == MultiHopState.NotConnected))
            {
                return false;
            }

            if (isLocationValid)
            {
                return location.Value.Equals(CurrentConnectedLocation) && _exitConnectionName == location.Value.ConnectionName;
            }
            return CurrentConnectedLocation == null && _exitConnectionName == null;
        }

        /// <summary>
        /// Reports the state after the change; no event is raised when there are no subscribers.
        /// </summary>
        private void InvokeStateChangedEvent() =>
            StateChanged?.Invoke(this, new ExitLocationStateChangedEventArgs(CurrentConnectedLocation, _exitConnectionName, MultiHopState, _previousMultiHopState));
    }
}
