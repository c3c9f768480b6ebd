/*
 * Connects to a service hub, invokes Disconnect twice through a hub proxy, and then flushes DNS.
 * ExecuteCore first builds three things: the connection, a proxy wrapped around that connection,
 * and a DNS service. It then runs each step one after another and awaits each one. Because of this
 * order, a fault in any step ends the sequence, and the base class reports it as false.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.DnsService;
using Calvelix.Domain.Hubs;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Infrastructure.Communication.SignalR;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.Infrastructure.Communication.SignalR.Options;
using Calvelix.Infrastructure.DnsService;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Vpn.Setup.CommandHandlers
{
    public class PreUpdateCommandHandler : CommandHandlerBase
    {
        private static readonly ILogger _log = LogManager.GetCurrentClassLogger();

        protected override async Task ExecuteCore()
        {
            var connectiion = BuildServiceHubConnection();

            var futureProxy = BuildFutureProxy(connectiion);

            var dnsService = BuildDnsService();

            _log.Info("Connecting to the servicehub");
            // The proxy wraps this same connection, so the connection is started here, before any
            // Invoke below.
            await connectiion.StartAsync();

            _log.Info("Trying to disconnect");
            // If this awaited call faults, the exception leaves ExecuteCore, and the later steps,
            // including the DNS flush, do not run.
            await futureProxy.Invoke(x => x.Disconnect());

            _log.Info("Trying to disconnect");
            await futureProxy.Invoke(x => x.Disconnect());

            _log.Info("Flushing user DNS before update.");
            await dnsService.FlushDns();
        }

        private static IServiceHubConnection BuildServiceHubConnection()
        {
            var options = new ConnectionOptions("vpnclientservice");
            var authenticationOptions = new NamedPipeAuthenticationOptions("Calvelix GUI to Service", 5000);
            var authenticator = new ClientConnectionAuthenticator();

            return new ServiceHubConnection(options, authenticationOptions, authenticator);
        }

        private static ITypedHubProxy<IOpenVpnService, IOpenVpnConnectionHubClient> BuildFutureProxy(
            IServiceHubConnection connection)
        {
            // The connection is wrapped first and the proxy is built on that wrapper, so every
            // proxy call goes through the wrapped connection.
            return VpnHubConnection.BuildVpnTolerantProxy<IOpenVpnService, IOpenVpnConnectionHubClient>(
                VpnHubConnection.WrapVpnTolerant(connection, "yolo"));
        }

        private static IDnsService BuildDnsService()
        {
            var processHelper = new ProcessHelper();
            return new DnsService(processHelper);
        }
    }
}
