/*
 * Builds one typed SignalR proxy per antivirus service hub, all over the single
 * IServiceHubConnection passed in, and exposes each through a read-only property. Most hubs get a
 * tolerant chain: the raw proxy from connection.CreateProxy is wrapped in TolerantHubProxy, which
 * also receives the connection, then in LoggingHubProxy, then in TypedHubProxy. The threat,
 * trusted-app and update hubs use a logged chain that skips the tolerant layer. "threatHub" is
 * built both ways, so callers choose between ThreatHubTolerant and ThreatHub. All proxies are
 * created eagerly in the constructor, and each creation step writes an Info log line.
 */
using Microsoft.AspNet.SignalR.Client;
using NLog;
using Calvelix.AntivirusService.Contracts.Hubs;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;

namespace Calvelix.Infrastructure.Antivirus
{
    public class AntivirusHubConnection : IAntivirusHubConnection
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Shared by every proxy; both factory helpers read this field, so it must be set before
        /// any of them run.
        /// </summary>
        private readonly IServiceHubConnection _connection;

        private readonly TypedHubProxy<ISettingsHubServer, ISettingsHubClient> _settingsHub;
        private readonly TypedHubProxy<IEngineHubServer, IEngineHubClient> _engineHub;
        private readonly TypedHubProxy<IExclusionHubServer, IExclusionHubClient> _exclusionHub;
        private readonly TypedHubProxy<IRealtimeProtectionHubServer, IRealtimeProtectionHubClient> _realtimeProtectionHub;
        private readonly TypedHubProxy<IScanHubServer, IScanHubClient> _scanHub;
        private readonly TypedHubProxy<IScheduledScanHubServer, IScheduledScanHubClient> _scheduledScanHub;
        /// <summary>
        /// Tolerant proxy for "threatHub", exposed as ThreatHubTolerant.
        /// </summary>
        private readonly TypedHubProxy<IThreatHubServer, IThreatHubClient> _threathubTolerant;
        /// <summary>
        /// Second proxy for the same "threatHub" name, built without the tolerant layer and exposed
        /// as ThreatHub.
        /// </summary>
        private readonly TypedHubProxy<IThreatHubServer, IThreatHubClient> _threathub;
        private readonly TypedHubProxy<ITrustedAppHubServer, ITrustedAppHubClient> _trustedAppHub;
        private readonly TypedHubProxy<IUpdateHubServer, IUpdateHubClient> _updaterHub;
        private readonly TypedHubProxy<IWebcamProtectionHubServer, IWebcamProtectionHubClient> _webcamProtectionHub;
        private readonly TypedHubProxy<IWscHubServer, IWscHubClient> _wscHub;
        private readonly TypedHubProxy<IProtectionStatusHubServer, IProtectionStatusHubClient> _protectionStatusHub;
        /// <summary>
        /// Declared as the interface type, unlike the other fields, though it is built by the same
        /// tolerant helper.
        /// </summary>
        private readonly ITypedHubProxy<IMessageBridgeHubServer, IMessageBridgeHubClient> _messageBridgeProxy;


        public AntivirusHubConnection(IServiceHubConnection connection)
        {
            // Must come first: the Create calls below dereference _connection through CreateProxy,
            // so moving this assignment later would make them throw a NullReferenceException.
            _connection = connection;

            _settingsHub = CreateTolerantTypedProxy<ISettingsHubServer, ISettingsHubClient>("settingsHub");
            _engineHub = CreateTolerantTypedProxy<IEngineHubServer, IEngineHubClient>("engineHub");
            _exclusionHub = CreateTolerantTypedProxy<IExclusionHubServer, IExclusionHubClient>("exclusionHub");
            _realtimeProtectionHub = CreateTolerantTypedProxy<IRealtimeProtectionHubServer, IRealtimeProtectionHubClient>("realtimeProtectionHub");
            _scanHub = CreateTolerantTypedProxy<IScanHubServer, IScanHubClient>("scanHub");
            _scheduledScanHub = CreateTolerantTypedProxy<IScheduledScanHubServer, IScheduledScanHubClient>("scheduledScanHub");
            // Both threat proxies are built, so the constructor calls CreateProxy("threatHub")
            // twice.
            _threathubTolerant = CreateTolerantTypedProxy<IThreatHubServer, IThreatHubClient>("threatHub");
            _threathub = CreateLoggedTypedProxy<IThreatHubServer, IThreatHubClient>("threatHub");
            _trustedAppHub = CreateLoggedTypedProxy<ITrustedAppHubServer, ITrustedAppHubClient>("trustedAppHub");
            _updaterHub = CreateLoggedTypedProxy<IUpdateHubServer, IUpdateHubClient>("updateHub");
            _webcamProtectionHub = CreateTolerantTypedProxy<IWebcamProtectionHubServer, IWebcamProtectionHubClient>("webcamProtectionHub");
            _wscHub = CreateTolerantTypedProxy<IWscHubServer, IWscHubClient>("wscHub");
            _protectionStatusHub = CreateTolerantTypedProxy<IProtectionStatusHubServer, IProtectionStatusHubClient>("protectionStatusHub");
            _messageBridgeProxy = CreateTolerantTypedProxy<IMessageBridgeHubServer, IMessageBridgeHubClient>("messageBridgeHub");
        }

        public TypedHubProxy<ISettingsHubServer, ISettingsHubClient> SettingsHub => _settingsHub;
        public TypedHubProxy<IEngineHubServer, IEngineHubClient> EngineHub => _engineHub;
        public TypedHubProxy<IExclusionHubServer, IExclusionHubClient> ExclusionHub => _exclusionHub;
        public TypedHubProxy<IRealtimeProtectionHubServer, IRealtimeProtectionHubClient> RealtimeProtectionHub => _realtimeProtectionHub;
        public TypedHubProxy<IScanHubServer, IScanHubClient> ScanHub => _scanHub;
        public TypedHubProxy<IScheduledScanHubServer, IScheduledScanHubClient> ScheduledScanHub => _scheduledScanHub;
        public TypedHubProxy<IThreatHubServer, IThreatHubClient> ThreatHubTolerant => _threathubTolerant;
        public TypedHubProxy<IThreatHubServer, IThreatHubClient> ThreatHub => _threathub;
        public TypedHubProxy<ITrustedAppHubServer, ITrustedAppHubClient> TrustedAppHub => _trustedAppHub;
        public TypedHubProxy<IUpdateHubServer, IUpdateHubClient> UpdaterHub => _updaterHub;
        public TypedHubProxy<IWebcamProtectionHubServer, IWebcamProtectionHubClient> WebcamProtectionHub => _webcamProtectionHub;
        public TypedHubProxy<IWscHubServer, IWscHubClient> WscHub => _wscHub;
        public TypedHubProxy<IProtectionStatusHubServer, IProtectionStatusHubClient> ProtectionStatusHub => _protectionStatusHub;
        public ITypedHubProxy<IMessageBridgeHubServer, IMessageBridgeHubClient> MessageBridgeProxy => _messageBridgeProxy;

        /// <summary>
        /// Layers from inside out: raw hub proxy, TolerantHubProxy, LoggingHubProxy, TypedHubProxy,
        /// so a call passes the logging wrapper before it reaches the tolerant one.
        /// </summary>
        private TypedHubProxy<TServer, TClient> CreateTolerantTypedProxy<TServer, TClient>(string hubName)
        {
            Logger.Info($"Creating a tolerant hub proxy for hub {hubName}");
            return new TypedHubProxy<TServer, TClient>(CreateLoggingHubProxy(CreateTolerantHubProxy(_connection, hubName)));
        }

        /// <summary>
        /// Same layering as the tolerant helper but without TolerantHubProxy: logging wraps the raw
        /// proxy from the connection directly.
        /// </summary>
        private TypedHubProxy<TServer, TClient> CreateLoggedTypedProxy<TServer, TClient>(string hubName)
        {
            Logger.Info($"Creating a typed proxy with strict logging enforced for hub {hubName}");
            return new TypedHubProxy<TServer, TClient>(CreateLoggingHubProxy(_connection.CreateProxy(hubName)));
        }

        /// <summary>
        /// The connection is passed in addition to the raw proxy it creates, so the tolerant
        /// wrapper holds both.
        /// </summary>
        private static TolerantHubProxy CreateTolerantHubProxy(IServiceHubConnection connection, string hubName)
        {
            Logger.Info($"Creating tolerant hub proxy");
            return new TolerantHubProxy(connection.CreateProxy(hubName), connection);
        }

        private static IHubProxy CreateLoggingHubProxy(IHubProxy proxy)
        {
            Logger.Info("Creating log wrapper over hub connection proxy");
            return new LoggingHubProxy(proxy);
        }
    }
}
