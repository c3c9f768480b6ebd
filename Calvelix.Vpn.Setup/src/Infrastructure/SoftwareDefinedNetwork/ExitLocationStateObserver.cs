/*
 * Tracks the multi-hop exit connection state and which location is currently treated as connected,
 * and raises StateChanged with that location, the connection name, the current state and the
 * previous state. One Handle overload takes multi-hop transitions, which ChangeState filters. The
 * other resets the state whenever the feature is enabled or disabled or its location changes. The
 * MultiHopState setter moves the old value into lastState, so lastState always trails state by one
 * assignment. The getters read code or country from either a Location or a MultiHopLocation.
 */
using System;
using JetBrains.Annotations;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork
{
    public class ExitLocationStateObserver : IExitLocationStateObserver
    {
        /// <summary>
        /// Location saved by the enable/disable handler before it switched locations; used as the
        /// fallback when connecting to the exit fails.
        /// </summary>
        private object lastConnectedLocation;
        private MultiHopState lastState;
        private MultiHopState state;

        private string connectionName;
        private object connectedLocation;

        public MultiHopState MultiHopState
        {
            get => state;
            // Each assignment shifts history by one step, and ChangeState depends on this.
            private set
            {
                lastState = state;
                state = value;
            }
        }

        public object CurrentConnectedLocation
        {
            get => connectedLocation;
            private set => connectedLocation = value;
        }

        public event EventHandler<ExitLocationStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Rejected transitions return silently without raising the event. States not listed in the
        /// switch, such as Connecting, only update the state and raise the event.
        /// </summary>
        public void Handle(Location location, MultiHopState newMultiHopState)
        {
            if (!ChangeState(newMultiHopState))
            {
                return;
            }

            MultiHopState = newMultiHopState;
            switch (newMultiHopState)
            {
                case MultiHopState.ConnectedToExit:
                    CurrentConnectedLocation = location;
                    lastConnectedLocation = null;
                    break;
                case MultiHopState.ConnectToExitFailed:
                    // Falls back to the previously connected location if one was saved, otherwise
                    // to the given location's transit location.
                    CurrentConnectedLocation = lastConnectedLocation ?? location.TransitLocation.Value;
                    break;
                case MultiHopState.NotConnected:
                    lastConnectedLocation = null;
                    CurrentConnectedLocation = location.TransitLocation.Value;
                    break;
            }

            InvokeOnStateChange();
        }

        public void Handle(bool isEnabled, Option<Location> location)
        {
            MultiHopState = MultiHopState.NotConnected;
            // Needed because the setter just copied the old state into lastState; forcing
            // NotConnected here lets a following Connecting pass ChangeState.
            lastState = MultiHopState.NotConnected;
            if (isEnabled && location.HasValue)
            {
                // Remembers the outgoing location so a later ConnectToExitFailed can revert to it.
                lastConnectedLocation = CurrentConnectedLocation;
                CurrentConnectedLocation = location.Value;
                connectionName = location.Value.ConnectionName;
            }
            else
            {
                CurrentConnectedLocation = null;
                lastConnectedLocation = null;
                connectionName = null;
            }

            InvokeOnStateChange();
        }

        [NotNull]
        public string GetCurrentLocationCode()
        {
            // Location is matched first; null or any other type yields an empty string.
            switch (CurrentConnectedLocation)
            {
                case Location regular:
                    return regular.Code;
                case MultiHopLocation hop:
                    return hop.Code;
                default:
                    return string.Empty;
            }
        }
        
        [NotNull]
        public string GetCurrentLocationCountry()
        {
            switch (CurrentConnectedLocation)
            {
                case Location regular:
                    return regular.Country;
                case MultiHopLocation hop:
                    return hop.Country;
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Example: after a reset, state and lastState are both NotConnected, so Connecting is
        /// accepted and lastState stays NotConnected. After ConnectedToExit, lastState becomes
        /// Connecting, so a second Connecting is rejected. ConnectToExitFailed is rejected while
        /// the state is NotConnected or already failed, unless the state before that was
        /// NotConnected.
        /// </summary>
        private bool ChangeState(MultiHopState newState)
        {
            if (MultiHopState == newState)
            {
                return false;
            }

            switch (newState)
            {
                case MultiHopState.Connecting:
                    if (lastState != MultiHopState.NotConnected)
                    {
                        return false;
                    }
                    break;
                case MultiHopState.ConnectToExitFailed:
                    if ((state == MultiHopState.NotConnected || state == MultiHopState.ConnectToExitFailed)
                        && lastState != MultiHopState.NotConnected)
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }
        
        private void InvokeOnStateChange()
        {
            StateChanged?.Invoke(this, new ExitLocationStateChangedEventArgs(CurrentConnectedLocation,
                                                                             connectionName,
                                                                             MultiHopState,
                                                                             lastState));
        }
    }
}
