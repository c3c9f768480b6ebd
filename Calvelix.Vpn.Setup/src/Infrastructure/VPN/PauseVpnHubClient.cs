/*
 * Bridges pause-VPN traffic in both directions: as a Caliburn.Micro IHandle for three pause
 * message types, it turns each incoming message into a matching .NET event raised synchronously,
 * and its three command methods forward pause requests to the remote pause hub through the
 * injected hub connection. Handlers return an already completed task, so the caller does not wait
 * for anything beyond the subscribers' synchronous run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Domain.VPN;

namespace Calvelix.Infrastructure.VPN
{
    public class PauseVpnHubClient : IPauseVpnClient, IHandle<ServiceContracts.PauseVpn.StateChanged>, IHandle<ServiceContracts.PauseVpn.PauseVpnCountdownUpdated>, IHandle<ServiceContracts.PauseVpn.PauseVpnErrorOccurred>
    {
        private readonly IVpnHubConnection vpnHubConnection;

        public PauseVpnHubClient(IVpnHubConnection vpnHubConnection)
        {
            this.vpnHubConnection = vpnHubConnection;
        }

        public Task HandleAsync(ServiceContracts.PauseVpn.PauseVpnCountdownUpdated message, CancellationToken cancellationToken)
        {
            this.PauseCountdownChanged?.Invoke(this, message.Countdown);
            return Task.CompletedTask;
        }

        public Task HandleAsync(ServiceContracts.PauseVpn.PauseVpnErrorOccurred message, CancellationToken cancellationToken)
        {
            this.ErrorOccurred?.Invoke(this, message.ErrorMessage);
            return Task.CompletedTask;
        }

        public Task HandleAsync(ServiceContracts.PauseVpn.StateChanged message, CancellationToken cancellationToken)
        {
            // Builds new event args from message.State alone, so subscribers get a separate object
            // holding just the state rather than the published message.
            var args = new ServiceContracts.PauseVpn.StateChanged(message.State);
            this.StateChanged?.Invoke(this, args);
            return Task.CompletedTask;
        }

        public event EventHandler<ServiceContracts.PauseVpn.StateChanged> StateChanged;

        public event EventHandler<double> PauseCountdownChanged;

        public event EventHandler<string> ErrorOccurred;

        /// <summary>
        /// Awaiting the hub call lets any exception it raises reach the caller, and the duration is
        /// passed through unchanged.
        /// </summary>
        public async Task EnablePauseAsync(TimeSpan duration) => await vpnHubConnection.PauseVpnHub.Invoke(service => service.EnablePauseAsync(duration));

        public async Task DisablePauseAsync() => await vpnHubConnection.PauseVpnHub.Invoke(service => service.DisablePauseAsync());

        public async Task CancelPauseAsync() => await vpnHubConnection.PauseVpnHub.Invoke(service => service.CancelPause());
    }
}
