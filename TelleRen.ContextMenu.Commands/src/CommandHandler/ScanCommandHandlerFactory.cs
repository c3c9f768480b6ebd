/*
 * Wires up the scan command from three parts: a notifier reading cached registry settings, a hub
 * connection to a fixed local service URL, and a scan client on that connection's scan hub proxy.
 * Nothing connects here; ScanCommandHandler.HandleCommand starts the connection.
 */
using TelleRen.ContextMenu.Commands.Repositories;
using TelleRen.ContextMenu.Commands.Services;
using Calvelix.Communication.Internal.Client.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Client.NamedPipes.Providers;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.Options;
using System;

namespace TelleRen.ContextMenu.Commands.CommandHandler;

public class ScanCommandHandlerFactory
{
    private const string AntivirusServiceUrl = "http://localhost:34615/telleren";

    public static ScanCommandHandler CreateScanCommandHandlerAsync()
    {
        var notifier = CreateNotifier();
        var hubConnection = new AntivirusHubConnection(CreateAntivirusConnection());
        // The scan client reuses the proxy owned by hubConnection, so starting that connection
        // serves both.
        var scanClient = new AntivirusScanClient(hubConnection.ScanHub);
        return new ScanCommandHandler(notifier, scanClient, hubConnection);
    }

    private static Notifier CreateNotifier()
    {
        // Balloons close after 3 seconds, and the cache decorator means each registry setting is
        // read at most once.
        return new Notifier(
            new NotifierOptions
            {
                NotificationTimeout = TimeSpan.FromSeconds(3)
            },
            new CacheRepositoryDecorator(
                new RegistrySettingsRepository()));
    }

    private static ServiceHubConnection CreateAntivirusConnection()
    {
        var authOptionsProvider = new InstanceAuthOptionsProvider("av-calvelix-authentication-pipe", TimeSpan.FromSeconds(5));
        return new ServiceHubConnection(
            new ConnectionOptions(AntivirusServiceUrl),
            authOptionsProvider,
            new ClientConnectionAuthenticator());
    }
}
