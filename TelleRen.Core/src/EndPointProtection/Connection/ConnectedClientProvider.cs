using System;
using Dalrotia.EndpointProtection;
using MessageRpc.Net;
using Epp = Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Connection;

/// <summary>
/// Each call returns a new wrapper over the one shared connection; the wrapper makes its engine
/// feature object on the messenger of the connected client.
/// </summary>
public class ConnectedClientProvider : IConnectedClientProvider
{
    private readonly IEppConnection _connection;

    public ConnectedClientProvider(IEppConnection connection)
    {
        _connection = connection;
    }

    /// <summary>
    /// Each call subscribes a new wrapper with its own feature object, so callers that need one
    /// object per feature should keep the wrapper.
    /// </summary>
    public ConnectedClient<IProductInformation> ForProductInformation() => For<IProductInformation>(m => new ProductInformation(m));
    public ConnectedClient<IConfiguration> ForConfigurator() => For<IConfiguration>(m => new Epp.Configuration(m));
    public ConnectedClient<IScanner> ForScanner() => For<IScanner>(m => new Scanner(m));
    public ConnectedClient<IScannerConfigurator> ForScannerConfigurator() => For<IScannerConfigurator>(m => new ScannerConfigurator(m));
    public ConnectedClient<IRealTimeProtection> ForRealtimeProtection() => For<IRealTimeProtection>(m => new RealTimeProtection(m));
    public ConnectedClient<ISentryProtection> ForSentryProtection() => For<ISentryProtection>(m => new SentryProtection(m));
    public ConnectedClient<IRealTimeProtectionConfigurator> ForRealtimeProtectionConfigurator() => For<IRealTimeProtectionConfigurator>(m => new RealTimeProtectionConfigurator(m));
    public ConnectedClient<INetProtectionConfigurator> ForNetProtectionConfigurator() => For<INetProtectionConfigurator>(m => new NetProtectionConfigurator(m));
    public ConnectedClient<IUninstaller> ForUninstaller() => For<IUninstaller>(m => new Uninstaller(m));
    public ConnectedClient<IUpdater> ForUpdater() => For<IUpdater>(m => new Updater(m));
    public ConnectedClient<INetProtection> ForNetProtection() => For<INetProtection>(m => new Epp.NetProtection(m));
    public ConnectedClient<IAmsi> ForAmsi() => For<IAmsi>(m => new Amsi(m));
    public ConnectedClient<IQuarantine> ForQuarantine() => For<IQuarantine>(m => new Epp.Quarantine(m));
    public ConnectedClient<IFirewallConfigurator> ForFirewallConfigurator() => For<IFirewallConfigurator>(m => new FirewallConfigurator(m));
    public ConnectedClient<ISystemEvents> ForSystemEvents() => For<ISystemEvents>(m => new SystemEvents(m));

    /// <summary>
    /// Every wrapper shares the single connection given to this provider.
    /// </summary>
    private ConnectedClient<T> For<T>(Func<IMessenger, T> create) where T : class
    {
        return new ConnectedClient<T>(_connection, create);
    }
}
