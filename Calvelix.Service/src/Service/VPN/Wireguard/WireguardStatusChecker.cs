/*
 * Runs a loop that repeatedly asks the WireGuard service for its status and publishes each
 * successful reading as a post-quantum state change event. Start cancels any loop already running
 * and swaps in a new linked cancellation source, so Stop only affects the loop started most
 * recently.
 */
using FluentResults;
using NLog;
using Calvelix.Communication.Internal.Contracts.Models;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.VPN.Wireguard.Service;
using Calvelix.Utilities;

namespace Calvelix.Service.VPN.Wireguard
{
    public class WireguardStatusChecker : IWireguardStatusChecker
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IWireguardService _service;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Holds the source of the currently running loop. It starts as a fresh instance so that
        /// Stop before any Start has something to cancel.
        /// </summary>
        private CancellationTokenSource _cts = new();

        public WireguardStatusChecker(IWireguardService service, IEventAggregator eventAggregator)
        {
            _service = service;
            _eventAggregator = eventAggregator;
        }

        public async Task Stop()
        {
            await _cts.CancelAsync();
        }

        public async Task Start(CancellationToken cancellationToken = default)
        {
            // Cancels the previous loop before its source is replaced, so two loops are not left
            // polling together.
            await Stop();
            var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _cts = cancellationSource;
            try
            {
                // GetStatus is awaited back to back with no delay between calls, so its own
                // waiting sets the polling pace.
                while (!cancellationSource.Token.IsCancellationRequested) 
                {
                    var result = await _service.GetStatus(cancellationSource.Token);
                    // Failed results are skipped without logging, and the loop keeps polling.
                    await result.OnSuccessAsync(PublishWireGuardStatusChanged);
                }
            }
            catch (Exception e)
            {
                // Any exception, including cancellation thrown by GetStatus, ends the loop. It is
                // logged rather than rethrown to the caller.
                _logger.Error(e, $"{nameof(Wireguard)} status monitoring failed.");
            }
        }

        private async Task PublishWireGuardStatusChanged(WireGuardStatus status)
        {
            await _eventAggregator.PublishAsync(new PostQuantumStateChanged { IsPostQuantumSecureEnabled = status.IsPostQuantumSecureEnabled });
        }
    }
}
