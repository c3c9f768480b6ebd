/*
 * Scans a fixed set of ports against a checker host and publishes the results as a
 * PortStatusChanged event. VPN state events drive a shared CancellationTokenSource. Reaching
 * Connected installs a fresh source, and any other non-disconnecting state cancels the current
 * one. The scan reads that field at each checkpoint, so a state change partway through stops it.
 * Scans run one at a time through an AsyncLock, and nothing is published when the checker host
 * can't be resolved.
 */
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.Domain.Ports;
using Calvelix.Domain.Ports.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.Ports;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Port = Calvelix.Infrastructure.Networking.Ports.Port;

namespace Calvelix.Infrastructure.Ports
{
    public class PortScanner : IPortScanner, IHandle<VpnStateChanged>
    {
        private readonly IHostnameResolver _hostnameResolver;

        private readonly Port[] _ports;
        private readonly IConstrainedUrl _url;
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly IEventAggregator _eventAggregator;

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly AsyncLock _asyncLock = new();

        /// <summary>
        /// Replaced rather than reset on each Connected event, so every checkpoint reads the field
        /// afresh instead of holding one token.
        /// </summary>
        private CancellationTokenSource _tokenSource = new();

        public PortScanner(IConstrainedUrl url,
            IPortProvider portProvider,
            IHostnameResolver hostnameResolver,
            IRestrictedModeState restrictedModeState,
            IEventAggregator eventAggregator)
        {
            _url = url;
            _ports = portProvider.GetPorts();
            _hostnameResolver = hostnameResolver;
            _restrictedModeState = restrictedModeState;
            _eventAggregator = eventAggregator;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Disconnecting states leave the current token untouched; any other state that is not
            // Connected cancels it.
            if (message.State.IsDisconnecting())
            {
                return Task.CompletedTask;
            }

            if (message.State == VpnState.Connected)
            {
                _tokenSource = new CancellationTokenSource();
            }
            else
            {
                _tokenSource.Cancel();
            }

            return Task.CompletedTask;
        }

        public async Task CheckDefaultPorts()
        {
            var ctx = _tokenSource.Token;
            // Throws OperationCanceledException to the caller when a non-Connected state has
            // already cancelled the source.
            ctx.ThrowIfCancellationRequested();

            if (_restrictedModeState.ArePortsBlockedByExperiment)
            {
                return;
            }

            var availableDomain = (await _url.GetCachedAvailableDomain()).Url;
            // An IP address can't be used to build the checker hostname, so a fixed domain takes
            // its place.
            if (IPAddress.TryParse(availableDomain, out _))
            {
                availableDomain = "calvelix.com"; // if we ping IP => do config DNS server side
            }

            // Held until the method returns, so concurrent calls scan one after another.
            using var lockReleaser = await _asyncLock.LockAsync();
            string checkerIp;
            try
            {
                checkerIp = await _hostnameResolver.ResolveHostname(_url.UnconstrainUrl("chk.calvelix.com", availableDomain));
            }
            catch
            {
                // A resolution failure of any kind leaves the IP empty, which skips both the scan
                // and the event below.
                checkerIp = string.Empty;
            }

            var portStatusList = new List<PortStatus>();
            // Read again after waiting for the lock, because the VPN state may have changed and
            // swapped the source in the meantime.
            ctx = _tokenSource.Token;
            ctx.ThrowIfCancellationRequested();
            if (!string.IsNullOrEmpty(checkerIp))
            {
                await _ports.ForEachAsync(_ports.Length,
                    port =>
                    {
                        // Thrown outside the try, so cancellation is not caught and logged as a
                        // port failure.
                        _tokenSource.Token.ThrowIfCancellationRequested();

                        try
                        {
                            port.IsPortOpen(checkerIp);
                            // The port's state is read from IsOpen after the check. A port whose
                            // check throws is left out, so the list can hold fewer entries than
                            // _ports.
                            portStatusList.Add(new PortStatus(port.PortNumber, port.IsOpen));
                        }
                        catch (Exception)
                        {
                            _logger.Warn($"Failed to scan port: {port.PortNumber}");
                        }

                        return Task.CompletedTask;
                    });

                // Published on the caller's thread once ForEachAsync has completed, even when the
                // list is empty because every port failed.
                await _eventAggregator.PublishOnCurrentThreadAsync(new PortStatusChanged { Statuses = portStatusList });
            }
        }
    }
}
