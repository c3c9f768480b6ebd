/*
 * Sends enable and disable requests for per-application split tunneling to the service hub, and
 * turns the status messages that arrive later into SplitTunnelingChanged events. Each request
 * method stores a phrase in _verbForException before it invokes the hub. HandleAsync uses that
 * phrase in its error log, so the log names the request that was sent most recently. The outcome
 * reaches callers only through the event, not through the returned tasks.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.SplitTunneling;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Infrastructure.Features.SplitTunneling
{
    public class AppSplitTunnelClient : IAppSplitTunnelClient, IHandle<AppSplitTunnelStatusChanged>
    {
        public event EventHandler<SplitTunnelingChangedEventArgs> SplitTunnelingChanged;

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IVpnHubConnection _vpnHubConnection;
        /// <summary>
        /// Holds only the most recent request's phrase; HandleAsync reads it when it logs a
        /// failure.
        /// </summary>
        private string _verbForException;
        
        public AppSplitTunnelClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }
        
        public async Task EnableAppSplitTunneling(string mainIp, string tunnelIp, string[] apps, bool isReverse)
        {
            _verbForException = "enable Split tunneling for applications";
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(h => h.EnableAppSplitTunnel(mainIp,
                tunnelIp, apps, isReverse));
        }

        public async Task DisableAppSplitTunneling()
        {
            _verbForException = "disable split tunneling for applications";
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(h => h.DisableAppSplitTunnel());
        }

        public Task HandleAsync(AppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
        {
            var statusCode = message.StatusCode;
            var hasError = statusCode != 0;
            // Any nonzero code counts as a failure: code 5 yields a DomainException carrying 5,
            // while 0 yields null. The event below fires in both cases.
            var domainException = hasError ? new DomainException(DomainExceptionTypes.HubMethodFailed, statusCode) : null;

            if (hasError)
            {
                _logger.Error($"Couldn't {_verbForException}. Result code: {message.StatusCode}.");
            }

            // The exception is handed to listeners inside the event args rather than thrown, so a
            // failed status never surfaces as an exception from HandleAsync.
            SplitTunnelingChanged?.Invoke(this, new SplitTunnelingChangedEventArgs(message.IsOn, statusCode, domainException));
            return Task.CompletedTask;
        }
    }
}
