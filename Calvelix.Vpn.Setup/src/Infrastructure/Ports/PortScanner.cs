/*
 * Checks a fixed set of ports on one VPN entry host and reports each result through
 * PortStatusChanged. The host name is resolved first, then every port from the provider is
 * checked, raising one event per port. A lock keeps scans from overlapping, and VPN state changes
 * replace or cancel the shared cancellation source.
 */
using Calvelix.API.DnsResolving;
using Calvelix.Domain.Ports;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;
using System;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Ports
{
    public class PortScanner : IPortScanner, IListenVpnStateChange
    {
        private readonly ConstrainedUrl _url;
        private readonly IDohResolver _dohResolver;
        private readonly Port[] _ports;
        private readonly AsyncLock _lock = new AsyncLock();
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public event EventHandler<PortStatus> PortStatusChanged;

        public PortScanner(ConstrainedUrl url, IDohResolver dohResolver, IPortProvider portProvider)
        {
            _url = url;
            _dohResolver = dohResolver;
            _ports = portProvider.GetPorts();
        }

        public async Task CheckDefaultPorts()
        {
            // Checked before taking the lock, so once the source is cancelled a new scan throws at
            // once instead of waiting.
            _cancellationTokenSource.Token.ThrowIfCancellationRequested();

            using var _ = await _lock.LockAsync().ConfigureAwait(false);

            var hostUrl = await _url.UnconstrainUrl("wg-gb-tor-01.prod.calvelix.com").ConfigureAwait(false);
            var vpnEntryIp = await _dohResolver.Resolve(hostUrl, _cancellationTokenSource.Token, "").ConfigureAwait(false);

            await _ports.ForEachAsync(_ports.Length, async sg =>
            {
                _cancellationTokenSource.Token.ThrowIfCancellationRequested();

                await Task.Run(() =>
                {
                    sg.IsPortOpen(vpnEntryIp);
                }).ConfigureAwait(false);

                // Raised after each port's check; because of ConfigureAwait(false), handlers may
                // run on a pool thread.
                PortStatusChanged?.Invoke(this, new PortStatus(sg.PortNumber, sg.IsOpen));
            }).ConfigureAwait(false);
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            if (args.State == VpnState.Disconnected)
            {
                // Only a Disconnected event creates a fresh source and so allows scans again; any
                // other state cancels the current one, stopping a running scan at its next check.
                _cancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                _cancellationTokenSource.Cancel();
            }
        }
    }
}
