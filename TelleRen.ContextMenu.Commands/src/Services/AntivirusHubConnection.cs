/*
 * Owns the connection to the scanning service and builds its typed scan hub proxy once, in the
 * constructor, before connecting. Other classes call the hub through that proxy once
 * StartConnection has opened the connection.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Hubs;
using Calvelix.Communication.Internal.Client.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Client.NamedPipes.Providers;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Communication.Internal.Client.SignalR.Options;
using System.Threading.Tasks;

namespace TelleRen.ContextMenu.Commands.Services;

public interface IAntivirusHubConnection
{
    TypedHubProxy<IScanHubServer, IScanHubClient> ScanHub { get; }
    Task StartConnection();
}

public class AntivirusHubConnection : IAntivirusHubConnection
{
    private readonly IServiceHubConnection _antivirusConnection;

    public AntivirusHubConnection(IServiceHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
        // Built here rather than on connect so the factory can pass ScanHub to the scan client
        // right away.
        ScanHub = CreateScanHubProxy();
    }

    public TypedHubProxy<IScanHubServer, IScanHubClient> ScanHub { get; }

    /// <summary>
    /// Reconnection stays off (the connection is built without automatic reconnect) because this
    /// is a short-lived, single-command process.
    /// </summary>
    public Task StartConnection()
        => _antivirusConnection.Connect();

    private TypedHubProxy<IScanHubServer, IScanHubClient> CreateScanHubProxy()
        => CreateFileScannerHub<IScanHubServer, IScanHubClient>();

    private TypedHubProxy<TServer, TClient> CreateFileScannerHub<TServer, TClient>() 
        => new(_antivirusConnection.GetHubProxy("ScanHub"));
}
