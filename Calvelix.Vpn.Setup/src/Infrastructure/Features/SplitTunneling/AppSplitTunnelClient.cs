/*
 * Sends app split-tunneling commands to the VPN service over its hub connection and reports the
 * result as an event. Each command stores its hub method name in _apiName before invoking it. The
 * service's later AppSplitTunnelStatusChanged message arrives through Caliburn.Micro's IHandle and
 * becomes a SplitTunnelingChanged event. A non-zero status code is logged with the stored method
 * name and wrapped in a DomainException.
 */
using NLog;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Hubs;
using Calvelix.Domain.SplitTunneling;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.SplitTunneling;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace Calvelix.Infrastructure.Features.SplitTunneling
{
    public class AppSplitTunnelClient : IAppSplitTunnelClient, IHandle<AppSplitTunnelStatusChanged>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IVpnHubConnection _vpnHubConnection;
        /// <summary>
        /// Name of the most recently invoked hub method, read only by the error log; each command
        /// overwrites it, so with overlapping commands the log names the last one sent.
        /// </summary>
        private string _apiName;

        public AppSplitTunnelClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        public event EventHandler<SplitTunnelingChangedEventArgs> SplitTunnelingChanged;

        public async Task EnableAppSplitTunneling(string[] apps, bool isReverse)
        {
            // Set before the invoke so that a status message arriving for this call logs this
            // method's name.
            _apiName = nameof(_vpnHubConnection.AppSplitTunnelHub.EnableAppSplitTunnel);
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(s => s.EnableAppSplitTunnel(apps, isReverse));
        }

        public async Task DisableAppSplitTunneling()
        {
            _apiName = nameof(_vpnHubConnection.AppSplitTunnelHub.DisableAppSplitTunnel);
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(s => s.DisableAppSplitTunnel());
        }

        public async Task StopDriver()
        {
            _apiName = nameof(_vpnHubConnection.AppSplitTunnelHub.StopDriver);
            await _vpnHubConnection.AppSplitTunnelHub.Invoke(s => s.StopDriver());
        }

        public Task HandleAsync(AppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
        {
            // Zero means success and gives a null exception; any other code, for example 5, yields
            // a DomainException carrying 5.
            var domainException = message.StatusCode != 0 ?
                new DomainException(DomainExceptionTypes.ServiceMethodNonZeroResultWithArg, message.StatusCode) :
                null;

            if(message.StatusCode != 0)
                Logger.Error($"{_apiName} result {message.StatusCode}");

            // Raised for every status, success or failure; the null-conditional skips it when no
            // handler is attached.
            SplitTunnelingChanged?.Invoke(this, new SplitTunnelingChangedEventArgs(message.IsOn, message.StatusCode, domainException));

            // All work above is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
