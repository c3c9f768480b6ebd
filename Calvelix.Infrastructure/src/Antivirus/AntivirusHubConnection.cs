/*
 * Builds one typed proxy per antivirus service hub over a single shared IServiceHubConnection and
 * exposes each as a property. The constructor runs BuildProxyWithResult for every hub except the
 * message bridge, which goes through BuildProxy. In both, the raw hub proxy is fetched by hub name
 * and then wrapped layer by layer, each wrapper taking the previous one as its inner proxy.
 * Result-returning hubs get DeferredHubProxy, ServiceCheckHubProxy and LoggingHubProxy in that
 * order, then TypedHubProxy and ResultHubProxy; the message bridge skips the deferred layer and
 * the result wrapper. All proxies share the connection, the availability checker and the
 * configured service name.
 */
using NLog;
using Calvelix.AntivirusService.Contracts.Diagnostics.Hubs;
using IProtectionStatusHubClient = Calvelix.AntivirusService.Contracts.Hubs.IProtectionStatusHubClient;
using IRealtimeProtectionHubClient = Calvelix.AntivirusService.Contracts.Hubs.IRealtimeProtectionHubClient;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs;
using Calvelix.AntivirusService.Contracts.Localization.Hubs;
using Calvelix.AntivirusService.Contracts.License.Hubs;
using Calvelix.AntivirusService.Contracts.Messaging.Hubs;
using Calvelix.AntivirusService.Contracts.NetProtection.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs;
using Calvelix.Communication.Internal.Client.Common;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Communication.Internal.Client.SignalR.Options;
using IMessageBridgeHubServer = Calvelix.AntivirusService.Contracts.Messaging.Hubs.IMessageBridgeHubServer;

namespace Calvelix.Infrastructure.Antivirus;

public class AntivirusHubConnection : IAntivirusHubConnection
{
    /// <summary>
    /// Shared by every proxy: it supplies the raw hub proxies and is also handed to each
    /// DeferredHubProxy.
    /// </summary>
    private readonly IServiceHubConnection _connection;
    /// <summary>
    /// Passed unchanged to every ServiceCheckHubProxy, together with the service name from
    /// _hubConnectionOptions.
    /// </summary>
    private readonly IServiceAvailabilityChecker _availabilityChecker;
    /// <summary>
    /// Only ServiceName is read, when each ServiceCheckHubProxy is built.
    /// </summary>
    private readonly HubConnectionOptions _hubConnectionOptions;

    /// <summary>
    /// Static so the static WrapLogging can use it; every instance writes to the same class logger.
    /// </summary>
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    public ResultHubProxy<IDiagnosticsHubServer, IDiagnosticsHubClient> DiagnosticsHub { get; }
    
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Setup.Hubs.ISetupHubServer, Calvelix.AntivirusService.Contracts.Setup.Hubs.ISetupHubClient> SetupHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Settings.Hubs.ISettingsHubServer, Calvelix.AntivirusService.Contracts.Settings.Hubs.ISettingsHubClient> SettingsHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Exclusions.Hubs.IExclusionHubServer, Calvelix.AntivirusService.Contracts.Exclusions.Hubs.IExclusionHubClient> ExclusionHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.RealtimeProtection.Hubs.IRealtimeProtectionHubServer, IRealtimeProtectionHubClient> RealtimeProtectionHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Scanning.Hubs.IScanHubServer, Calvelix.AntivirusService.Contracts.Scanning.Hubs.IScanHubClient> ScanHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs.IScheduledScanHubServer, Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs.IScheduledScanHubClient> ScheduledScanHub { get; }
    /// <summary>
    /// Bound to the hub named "ThreatHub"; the name string passed in the constructor, not this
    /// property name, selects the server hub.
    /// </summary>
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Threats.Hubs.IThreatHubServer, Calvelix.AntivirusService.Contracts.Threats.Hubs.IThreatHubClient> ThreatHubTolerant { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.TrustedApps.Hubs.ITrustedAppHubServer, Calvelix.AntivirusService.Contracts.TrustedApps.Hubs.ITrustedAppHubClient> TrustedAppHub { get; }
    /// <summary>
    /// Bound to the hub named "UpdateHub", not "UpdaterHub".
    /// </summary>
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Update.Hubs.IUpdateHubServer, Calvelix.AntivirusService.Contracts.Update.Hubs.IUpdateHubClient> UpdaterHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs.IWebcamProtectionHubServer, Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs.IWebcamProtectionHubClient> WebcamProtectionHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs.IProtectionStatusHubServer, IProtectionStatusHubClient> ProtectionStatusHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs.IProtectionStatisticsHubServer, Clients.IProtectionStatisticsClient> ProtectionStatisticsHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs.IFeatureHubServer, IFeatureHubClient> FeatureHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.Localization.Hubs.ILocalizationHubSever, ILocalizationHubClient> LocalizationHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.License.Hubs.ILicenseHubServer, Calvelix.AntivirusService.Contracts.License.Hubs.ILicenseHubClient> LicenseHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.NetProtection.Hubs.INetProtectionHubServer, INetProtectionHubClient> NetProtectionHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs.IExternalDevicesHubServer, IExternalDevicesHubClient> ExternalDeviceHub { get; }
    public ResultHubProxy<Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs.IProtectionHistoryHubServer, IProtectionHistoryHubClient> ProtectionHistoryHub { get; }

    /// <summary>
    /// Unlike the other hubs this is a plain typed proxy with no ResultHubProxy wrapper, and its
    /// calls do not pass through a DeferredHubProxy layer.
    /// </summary>
    public ITypedHubProxy<IMessageBridgeHubServer, IMessageBridgeHubClient> MessageBridgeProxy { get; }
     

    /// <summary>
    /// Every proxy is created eagerly here, so each hub proxy is requested from the connection once
    /// per instance and logged as it is built.
    /// </summary>
    public AntivirusHubConnection(IServiceHubConnection connection, IServiceAvailabilityChecker availabilityChecker, HubConnectionOptions hubConnectionOptions)
    {
        // The fields must be assigned before the Build calls below, because those calls read
        // _connection, _availabilityChecker and _hubConnectionOptions; building first would
        // dereference a null _connection.
        _connection = connection;
        _hubConnectionOptions = hubConnectionOptions;
        _availabilityChecker = availabilityChecker;
        
        SetupHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Setup.Hubs.ISetupHubServer,
            Calvelix.AntivirusService.Contracts.Setup.Hubs.ISetupHubClient>(
            "SetupHub");
        
        SettingsHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Settings.Hubs.ISettingsHubServer,
            Calvelix.AntivirusService.Contracts.Settings.Hubs.ISettingsHubClient>(
            "SettingsHub");
        
        ExclusionHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Exclusions.Hubs.IExclusionHubServer,
            Calvelix.AntivirusService.Contracts.Exclusions.Hubs.IExclusionHubClient>(
            "ExclusionHub");
        
        RealtimeProtectionHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.RealtimeProtection.Hubs.IRealtimeProtectionHubServer,
            IRealtimeProtectionHubClient>(
            "RealtimeProtectionHub");
        
        ScanHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Scanning.Hubs.IScanHubServer,
            Calvelix.AntivirusService.Contracts.Scanning.Hubs.IScanHubClient>(
            "ScanHub");
        
        ScheduledScanHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs.IScheduledScanHubServer,
            Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs.IScheduledScanHubClient>(
            "ScheduledScanHub");

        ThreatHubTolerant = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Threats.Hubs.IThreatHubServer,
            Calvelix.AntivirusService.Contracts.Threats.Hubs.IThreatHubClient>(
            "ThreatHub");
        
        TrustedAppHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.TrustedApps.Hubs.ITrustedAppHubServer,
            Calvelix.AntivirusService.Contracts.TrustedApps.Hubs.ITrustedAppHubClient>(
            "TrustedAppHub");
        
        UpdaterHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Update.Hubs.IUpdateHubServer,
            Calvelix.AntivirusService.Contracts.Update.Hubs.IUpdateHubClient>(
            "UpdateHub");
        
        WebcamProtectionHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs.IWebcamProtectionHubServer,
            Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs.IWebcamProtectionHubClient>(
            "WebcamProtectionHub");

        ProtectionStatusHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs.IProtectionStatusHubServer, 
            IProtectionStatusHubClient>(
            "ProtectionStatusHub");
        
        ProtectionStatisticsHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs.IProtectionStatisticsHubServer,
            Clients.IProtectionStatisticsClient>(
            "ProtectionStatisticsHub");
        
        FeatureHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs.IFeatureHubServer,
            IFeatureHubClient>(
            "FeatureHub");
        
        LocalizationHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.Localization.Hubs.ILocalizationHubSever,
            ILocalizationHubClient>(
            "LocalizationHub");
        
        LicenseHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.License.Hubs.ILicenseHubServer,
            Calvelix.AntivirusService.Contracts.License.Hubs.ILicenseHubClient>(
            "LicenseHub");
        
        NetProtectionHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.NetProtection.Hubs.INetProtectionHubServer,
            INetProtectionHubClient>(
            "NetProtectionHub");
        
        ExternalDeviceHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs.IExternalDevicesHubServer,
            IExternalDevicesHubClient>(
            "ExternalDeviceHub");
        
        // The only proxy built through BuildProxy, so it has neither the result wrapper nor the
        // deferred layer.
        MessageBridgeProxy = BuildProxy<
            IMessageBridgeHubServer,
            IMessageBridgeHubClient>(
            "MessageBridgeHub");
        
        ProtectionHistoryHub = BuildProxyWithResult<
            Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs.IProtectionHistoryHubServer, 
            IProtectionHistoryHubClient>(
            "ProtectionHistoryHub");
                
        DiagnosticsHub = BuildProxyWithResult<
            IDiagnosticsHubServer,
            IDiagnosticsHubClient>(
            "DiagnosticsHub");
    }
    
    /// <summary>
    /// Builds the full stack for one hub. For "ScanHub", the connection's raw proxy becomes
    /// DeferredHubProxy(raw), then ServiceCheckHubProxy(deferred), then LoggingHubProxy(checked),
    /// so logging is the outermost layer the typed proxy talks to. TypedHubProxy then adds the
    /// TServer/TClient typing, and ResultHubProxy wraps that.
    /// </summary>
    private ResultHubProxy<TServer, TClient> BuildProxyWithResult<TServer, TClient>(string proxyName)
    {
        _logger.Info($"Building proxy with result: {proxyName}");
        
        // proxyName must match a hub name the service exposes; nothing here checks it.
        IHubProxy proxy = _connection.GetHubProxy(proxyName);
        // Reordering these three lines changes which layer sees a call first, because the last
        // wrapper applied is the outermost.
        proxy = WrapDeferredProxy(proxy);
        proxy = WrapServiceCheck(proxy);
        proxy = WrapLogging(proxy);

        return new ResultHubProxy<TServer, TClient>(new TypedHubProxy<TServer, TClient>(proxy));
    }
    
    /// <summary>
    /// Same stack as BuildProxyWithResult minus the DeferredHubProxy layer; it returns the typed
    /// proxy directly.
    /// </summary>
    private TypedHubProxy<TServer, TClient> BuildProxy<TServer, TClient>(string proxyName)
    {
        _logger.Info("Building proxy: " + proxyName);
        IHubProxy proxy = _connection.GetHubProxy(proxyName);
        proxy = WrapServiceCheck(proxy);
        proxy = WrapLogging(proxy);

        return new TypedHubProxy<TServer, TClient>(proxy);
    }
    
    private IHubProxy WrapServiceCheck(IHubProxy hubProxy)
    {
        _logger.Info("Wrapping proxy with service check");
        // Each call creates a new wrapper, and the service name comes from the options given to
        // the constructor.
        return new ServiceCheckHubProxy(hubProxy, _availabilityChecker, _hubConnectionOptions.ServiceName);
    }
    
    private IHubProxy WrapDeferredProxy(IHubProxy hubProxy)
    {
        _logger.Info("Wrapping proxy with timeout");
        // Receives the shared connection as well as the inner proxy.
        return new DeferredHubProxy(hubProxy, _connection);
    }
    
    /// <summary>
    /// Static because it needs no instance state, only the static logger.
    /// </summary>
    private static IHubProxy WrapLogging(IHubProxy hubProxy)
    {
        _logger.Info("Wrapping proxy with logging");
        return new LoggingHubProxy(hubProxy);
    }
}
