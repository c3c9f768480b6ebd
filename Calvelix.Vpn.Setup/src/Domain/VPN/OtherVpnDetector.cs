/*
 * Tracks whether another VPN is connected and raises OnOtherVpnDetected. Only a network status
 * change re-queries the status provider. User login and a change to Connecting reuse the cached
 * flag to warn again. wasNotifiedUser holds the last value sent, so a later check that finds the
 * other VPN gone raises a single false.
 */
using System;
using System.Threading;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Network;

namespace Calvelix.Domain.VPN
{
    public class OtherVpnDetector : IOtherVpnDetector, IListenUserLogin, IListenNetwork, IListenVpnStateChange
    {
        private readonly IComputerVpnStatusProvider computerVpnStatus;
        private bool isOtherVpnConnected;
        private bool wasNotifiedUser;
        /// <summary>
        /// Backing delegate for the event. Its add and remove accessors swap it atomically instead
        /// of locking.
        /// </summary>
        private EventHandler<OtherVpnDetected> onOtherVpnDetected;

        public OtherVpnDetector(IComputerVpnStatusProvider computerVpnStatus)
        {
            this.computerVpnStatus = computerVpnStatus;
        }

        public event EventHandler<OtherVpnDetected> OnOtherVpnDetected
        {
            add
            {
                EventHandler<OtherVpnDetected> oldHandler;
                EventHandler<OtherVpnDetected> assumedOldHandler;
                EventHandler<OtherVpnDetected> newHandler;

                oldHandler = onOtherVpnDetected;
                // Builds the new delegate from a snapshot and retries if another thread changed
                // the field meanwhile, so concurrent subscribes or unsubscribes are not lost.
                do
                {
                    assumedOldHandler = oldHandler;
                    newHandler = assumedOldHandler + value;
                    oldHandler = Interlocked.CompareExchange(ref onOtherVpnDetected, newHandler, assumedOldHandler);
                } while (oldHandler != assumedOldHandler);
            }
            remove
            {
                EventHandler<OtherVpnDetected> oldHandler;
                EventHandler<OtherVpnDetected> assumedOldHandler;
                EventHandler<OtherVpnDetected> newHandler;

                oldHandler = onOtherVpnDetected;
                do
                {
                    assumedOldHandler = oldHandler;
                    newHandler = assumedOldHandler - value;
                    oldHandler = Interlocked.CompareExchange(ref onOtherVpnDetected, newHandler, assumedOldHandler);
                } while (oldHandler != assumedOldHandler);
            }
        }

        public void OnUserLoggedIn(User user)
        {
            if (isOtherVpnConnected)
            {
                Notify(true);
            }
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            if (isOtherVpnConnected && args.State == VpnState.Connecting)
            {
                Notify(true);
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it or catch its exceptions. The flag is updated
        /// after the first await, so other listeners may still read the old value until then.
        /// </summary>
        public async void OnNetworkStatusChange(bool isAvailable, bool isReconnect)
        {
            var previousVpnConnected = isOtherVpnConnected;
            isOtherVpnConnected = await computerVpnStatus.IsConnectedToOtherVpn();

            // If the user was last told another VPN was connected and it is now gone, a false
            // notification clears that state. This branch is then finished.
            if (wasNotifiedUser && !isOtherVpnConnected)
            {
                Notify(false);
                return;
            }

            // True only when the status flipped on this check. For example, false to true warns,
            // while true to true stays silent.
            var shouldResolveOtherVpnManually = previousVpnConnected != isOtherVpnConnected;
            var isConnectedToCalvelix = await computerVpnStatus.IsConnectedWithCalvelix();

            // A warning also needs Calvelix itself to be connected, since a second VPN alone does
            // not trigger one here.
            if (isConnectedToCalvelix && isOtherVpnConnected && shouldResolveOtherVpnManually)
            {
                Notify(true);
            }
        }

        private void Notify(bool isConnected)
        {
            onOtherVpnDetected?.Invoke(this, new OtherVpnDetected(isConnected));
            // Set after the handlers run, so if a handler throws, the previous value is kept.
            wasNotifiedUser = isConnected;
        }
    }
}
