/*
 * Declares a contract that hands out a typed MessageRpc.Net ConnectedClient for each of fifteen
 * service interfaces. Callers pick a client by the service they need rather than building one
 * themselves.
 */
using Dalrotia.EndpointProtection;
using MessageRpc.Net;

namespace TelleRen.Core.EndPointProtection.Connection;

public interface IConnectedClientProvider
{
    /// <summary>
    /// Each member takes no arguments, so any connection settings must come from the implementing
    /// class.
    /// </summary>
    ConnectedClient<IProductInformation> ForProductInformation();
    ConnectedClient<IConfiguration> ForConfigurator();
    ConnectedClient<IScanner> ForScanner();
    ConnectedClient<IScannerConfigurator> ForScannerConfigurator();
    ConnectedClient<IRealTimeProtection> ForRealtimeProtection();
    ConnectedClient<ISentryProtection> ForSentryProtection();
    ConnectedClient<IRealTimeProtectionConfigurator> ForRealtimeProtectionConfigurator();
    ConnectedClient<INetProtectionConfigurator> ForNetProtectionConfigurator();
    ConnectedClient<IUninstaller> ForUninstaller();
    ConnectedClient<IUpdater> ForUpdater();
    ConnectedClient<INetProtection> ForNetProtection();
    ConnectedClient<IAmsi> ForAmsi();
    ConnectedClient<IQuarantine> ForQuarantine();
    ConnectedClient<IFirewallConfigurator> ForFirewallConfigurator();
    ConnectedClient<ISystemEvents> ForSystemEvents();
}
