/*
 * Tracks how long the current VPN connection has lasted by adding a base duration from the
 * connection service to a local stopwatch. A session-starting event clears both parts. A change to
 * Connected takes the service's reported duration as the base and restarts the stopwatch, and any
 * other state stops it. Both getters return the same sum.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Caliburn.Micro;

namespace Calvelix.Products.Vpn.ConnectionDuration
{
    public class VpnConnectionDuration : IVpnConnectionDuration, IHandle<VpnStateChanged>, IHandle<VpnSessionStarting>
    {
        private readonly IVpnConnectionClient _vpnConnectionClient;
        private readonly IStopwatch _stopwatch;
        private TimeSpan _connectionDuration = TimeSpan.Zero;

        public VpnConnectionDuration(IVpnConnectionClient vpnConnectionClient, IStopwatch stopwatch)
        {
            _vpnConnectionClient = vpnConnectionClient;
            _stopwatch = stopwatch;
        }

        public Task HandleAsync(VpnSessionStarting message, CancellationToken cancellationToken)
        {
            _stopwatch.Reset();
            _connectionDuration = TimeSpan.Zero;
            return Task.CompletedTask;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            if (message.State == VpnState.Connected)
            {
                // The service's figure becomes the base, and the stopwatch, restarted right after,
                // adds only the time since this event.
                _connectionDuration = await GetConnectionDurationFromService();
                _stopwatch.Restart();
                return;
            }

            _stopwatch.Stop();
        }

        public Task<TimeSpan> GetCurrentConnectionDuration()
        {
            return Task.FromResult(GetConnectionDuration());
        }

        public Task<TimeSpan> GetLastConnectionDuration()
        {
            return Task.FromResult(GetConnectionDuration());
        }

        private async Task<TimeSpan> GetConnectionDurationFromService()
        {
            var vpnConnectionState = await _vpnConnectionClient.GetVpnConnectionState();
            // Falls back to zero when the state result holds no value, so the total then counts
            // only from this event.
            return vpnConnectionState.Map(_ => _.ConnectionDetails.ConnectionDuration)
                .GetValueOrDefault(TimeSpan.Zero);
        }

        private TimeSpan GetConnectionDuration()
        {
            // For example, a 90 s base and 5 s on the stopwatch give 95 s. After a stop, the sum
            // stays fixed until the next restart or reset.
            return _connectionDuration + _stopwatch.Elapsed;
        }
    }
}
