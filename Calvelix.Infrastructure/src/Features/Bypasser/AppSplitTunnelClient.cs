/*
 * Sends app split tunneling enable and disable requests to the service over the VPN hub
 * connection, and turns the status messages it later receives into SplitTunnelingChanged events.
 * Each request stores a phrase in _verbForException before invoking the hub. HandleAsync runs as a
 * Caliburn.Micro message handler and uses the most recently stored phrase in its failure log.
 */
namespace Calvelix.Infrastructure.Features.Bypasser
{
    using System;
    using global::System.Threading.Tasks;
    using Caliburn.Micro;
    using Domain.Errors;
    using Domain.Features.SplitTunneling;
    using Domain.SplitTunneling;
    using ServiceContracts.SplitTunneling;

    using IAppSplitTunnelClient = Domain.Features.SplitTunneling.IAppSplitTunnelClient;

    public class AppSplitTunnelClient : IAppSplitTunnelClient, IHandle<AppSplitTunnelStatusChanged>
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly ApplicationCommunication.IVpnHubConnection _vpnHubConnection;

        /// <summary>
        /// Describes the last request sent and is shared across calls, so a status message is
        /// logged against whichever request ran most recently.
        /// </summary>
        private string _verbForException;

        public AppSplitTunnelClient(ApplicationCommunication.IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        public event EventHandler<SplitTunnelingChangedEventArgs> SplitTunnelingChanged;

        public async global::System.Threading.Tasks.Task EnableAppSplitTunneling(string mainIp, string tunnelIp, string[] apps, bool isReverse)
        {
            _verbForException = "enable Split tunneling for applications";
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(h => h.EnableAppSplitTunnel(mainIp, tunnelIp, apps, isReverse));
        }

        public async global::System.Threading.Tasks.Task DisableAppSplitTunneling()
        {
            _verbForException = "disable split tunneling for applications";
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(h => h.DisableAppSplitTunnel());
        }

        public global::System.Threading.Tasks.Task HandleAsync(AppSplitTunnelStatusChanged message, global::System.Threading.CancellationToken cancellationToken)
        {
            var resultCode = message.StatusCode;
            // Zero means success. Any other code, such as 5, marks a failure and is wrapped in an
            // AppSplitTunnelFailed DomainException that carries that code.
            var failed = resultCode != 0;
            DomainException? exception = failed ? new DomainException(DomainExceptionTypes.AppSplitTunnelFailed, resultCode) : null;

            if (failed)
            {
                _logger.Error($"Couldn't {_verbForException}. Result code: {message.StatusCode}.");
            }

            // The event also fires on success, with a null exception, so subscribers see every
            // status change.
            SplitTunnelingChanged?.Invoke(this, new SplitTunnelingChangedEventArgs(message.IsOn, resultCode, exception));
            return global::System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
