/*
 * Asks the running service, over a hub connection, to stop its web content blocker and logs
 * whether the call succeeded. The handler builds a layered proxy for the web content blocker hub,
 * connects, and then invokes the stop method. An unsuccessful result is only logged, not thrown.
 */
using MediatR;
using NLog;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;
using Calvelix.Vpn.Setup.Options;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class StopWebContentBlockerCommandHandler(IServiceHubConnection connection, VpnServiceConnectionOptions options)
    : IRequestHandler<StopWebContentBlockerCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(StopWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Connecting to service");
        IResultHubProxy<IWebContentBlockerHub, IEmptyHubClient> wcbClient = CreateWcbClient();
        await connection.Connect(false);

        _logger.Info("Stopping wcb");

        // Passing CancellationToken.None means the handler's own token cannot cancel this call.
        var result = await wcbClient.Invoke(h => h.StopWebContentBlocker(), CancellationToken.None);
        _logger.Info("Stopped wcb " + (result.IsSuccess ? "successfully" : "unseccessfully"));
    }

    /// <summary>
    /// Builds the proxy from the inside out: a waitable layer that uses the connection and the
    /// configured service wait timeout, then logging, typing against the hub interface, and finally
    /// result wrapping.
    /// </summary>
    private IResultHubProxy<IWebContentBlockerHub, IEmptyHubClient> CreateWcbClient()
    {
        return new ResultHubProxy<IWebContentBlockerHub, IEmptyHubClient>(
            new TypedHubProxy<IWebContentBlockerHub, IEmptyHubClient>(
                new LoggingHubProxy(
                    new WaitableHubProxy(
                        connection.GetHubProxy("WebContentBlockerHub"),
                        connection,
                        options.ServiceWaitTimeout))));
    }
}
