/*
 * Prepares for an app update by connecting to the service's SignalR hub, asking it to disconnect
 * the VPN with an AppUpdate intent, and then flushing the DNS cache. The steps run in that order
 * because the disconnect call needs the connection to be open first. The proxy and the DNS service
 * are built fresh on each request.
 */
using MediatR;
using NLog;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Infrastructure.Networking.DnsService;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Setup.Options;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class PreUpdateCommandHandler : IRequestHandler<PreUpdateCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IServiceHubConnection         _connection;
    private readonly VpnServiceConnectionOptions _options;

    public PreUpdateCommandHandler(IServiceHubConnection connection, VpnServiceConnectionOptions options)
    {
        _connection = connection;
        _options    = options;
    }

    public async Task Handle(PreUpdateCommand request, CancellationToken cancellationToken)
    {
        var vpnClient   = CreateVpnClient();
        var dnsService  = CreateDnsService();

        _logger.Info("Connecting to service");
        await _connection.Connect(false);

        _logger.Info("Disconnecting from vpn");
        // The request tells the service that the tunnel goes down for an app update.
        var disconnectRequest = new VpnDisconnectRequest
        {
            ConnectionChangeIntent = ConnectionChangeIntent.AppUpdate,
            ConnectionReason       = ConnectionReason.Regular
        };
        // Because CancellationToken.None is passed, the handler's token cannot cancel the
        // disconnect once it has started.
        await vpnClient.Invoke(h => h.Disconnect(disconnectRequest), CancellationToken.None);

        _logger.Info("Flushing dns");
        await dnsService.FlushDns();
    }

    /// <summary>
    /// Wraps the hub proxy named VpnConnectionHub in layers, from the inside out: a waitable proxy
    /// given the connection and ServiceWaitTimeout, a logging proxy, a typed proxy for
    /// IVpnConnectionHub, and the result proxy that Handle calls.
    /// </summary>
    private IResultHubProxy<IVpnConnectionHub, IEmptyHubClient> CreateVpnClient()
    {
        return new ResultHubProxy<IVpnConnectionHub, IEmptyHubClient>(
            new TypedHubProxy<IVpnConnectionHub, IEmptyHubClient>(
                new LoggingHubProxy(
                    new WaitableHubProxy(_connection.GetHubProxy("VpnConnectionHub"), _connection, _options.ServiceWaitTimeout))));
    }

    private static IDnsService CreateDnsService()
    {
        return new Calvelix.Infrastructure.Networking.DnsService.DnsService(new ProcessHelper());
    }
}
