/*
 * Measures how long the VPN stays connected by listening for VpnStateChanged messages. A Connected
 * message restarts the stopwatch and clears the last duration. A Disconnected message that
 * directly follows Connected saves the elapsed time and stops the stopwatch.
 */
using Caliburn.Micro;
using Calvelix.Domain.Network;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Network
{
    public class VpnConnectionDuration : IVpnConnectionDuration, IHandle<VpnStateChanged>
    {
        private readonly Stopwatch _stopwatch;
        private TimeSpan _lastConnectionDuration;
        private VpnState _lastState;
         
        public VpnConnectionDuration()
        {
            _stopwatch = new Stopwatch();
        }

        public TimeSpan GetCurrentConnectionDuration()
        {
            return _stopwatch.Elapsed;
        }
            
        public TimeSpan GetLastConnectionDuration()
        {
            // Zero means no session has ended since the last connect, so the live stopwatch value
            // is returned. For example, 90 seconds into a session this gives 90 seconds, and after
            // the disconnect it keeps returning that final length.
            return _lastConnectionDuration == TimeSpan.Zero ? _stopwatch.Elapsed : _lastConnectionDuration;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case VpnState.Connected:
                    _stopwatch.Restart();
                    _lastConnectionDuration = TimeSpan.Zero;
                    break;

                case VpnState.Disconnected:
                    // Acts only when the previous message was Connected. Any other previous state,
                    // including a repeated Disconnected, leaves both the stored duration and the
                    // stopwatch untouched.
                    if (_lastState == VpnState.Connected)
                    {
                        _lastConnectionDuration = _stopwatch.Elapsed;
                        _stopwatch.Stop();
                    }

                    break;
            }

            // Recorded for every state, not just the two handled above, so the check above always
            // sees the immediately previous message.
            _lastState = message.State;
            return Task.CompletedTask;
        }
    }
}
