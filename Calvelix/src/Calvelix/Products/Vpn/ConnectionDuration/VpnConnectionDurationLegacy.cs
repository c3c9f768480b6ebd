/*
 * Measures how long the VPN stays connected with a stopwatch driven by VPN state changes.
 * Disconnecting pauses the timer. Connecting right after Disconnecting resumes it, and any other
 * Connecting restarts it and clears the saved duration. Disconnected from Connected or Connecting
 * saves the elapsed time. Callers read either the live elapsed time or the last saved duration.
 */
using System.Diagnostics;
using System.Threading;
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Products.Vpn.ConnectionDuration;

public class VpnConnectionDurationLegacy : PropertyChangedBase, IVpnConnectionDuration, IHandle<VpnStateChanged>
{
    private readonly Stopwatch _stopwatch;
    private TimeSpan _lastConnectionDuration;

    public VpnConnectionDurationLegacy()
    {
        _stopwatch = new Stopwatch();
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case VpnState.Connecting:
                // Resuming lets time from a reconnect attempt add to the same session.
                if (message.PreviousState == VpnState.Disconnecting)
                {
                    _stopwatch.Start();
                }
                else
                {
                    _stopwatch.Restart();
                    _lastConnectionDuration = TimeSpan.Zero;
                }

                break;
            case VpnState.Disconnected:
                // A Disconnected that follows any other state keeps the previously saved duration.
                if (message.PreviousState is VpnState.Connected or VpnState.Connecting)
                {
                    _lastConnectionDuration = _stopwatch.Elapsed.Add(TimeSpan.Zero);
                    _stopwatch.Stop();
                }

                break;
            case VpnState.Disconnecting:
                _stopwatch.Stop();
                break;
        }

        return Task.CompletedTask;
    }

    public Task<TimeSpan> GetCurrentConnectionDuration()
    {
        return Task.FromResult(_stopwatch.Elapsed);
    }

    public Task<TimeSpan> GetLastConnectionDuration()
    {
        // A zero saved duration means none was stored since the last restart, so the running
        // stopwatch value is returned instead.
        return Task.FromResult(_lastConnectionDuration == TimeSpan.Zero ? _stopwatch.Elapsed : _lastConnectionDuration);
    }
}
