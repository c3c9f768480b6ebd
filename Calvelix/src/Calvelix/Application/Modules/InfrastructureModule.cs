/*
 * Sets up the Autofac container for the desktop application's infrastructure layer. Load registers
 * managers, clients and repositories, options bound from configuration, SignalR hub proxies, named
 * HttpClient pipelines and two LiteDB databases. Components are tied together by string names: the
 * one service hub connection, the HttpClient names and the database names. Values passed as plain
 * objects are computed while Load runs, such as the update URL, the certificate secret, the
 * options instances and the monitor size. Lambda registrations run later, when a component is
 * first resolved. Static helpers read a static configuration field set by the constructor, and
 * DomainResolver.ResolveDomains must run before RegisterClients asks for the base domain.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using NLog;
using Calvelix.Analytics;
using Calvelix.Anonymous.Authentication.Managers;
using Calvelix.Anonymous.Authentication.Services;
using Calvelix.API;
using Calvelix.API.Alert;
using Calvelix.API.Analytics.Clients;
using Calvelix.API.Certificate;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.NotificationCenter.Clients;
using Calvelix.API.Parsers;
using Calvelix.API.Providers;
using Calvelix.API.PublicBetaTesting;
using Calvelix.API.Services;
using Calvelix.API.Subscriptions.Clients;
using Calvelix.Application.API;
using Calvelix.Application.Constants;
using Calvelix.Application.Languages;
using Calvelix.Application.Messaging.Scheduling;
using TelleRen.Common;
using TelleRen.Common.Options;
using Calvelix.API.NotificationCenter.TokenProvider;
using Calvelix.Application.Registration;
using Calvelix.Common.Dns.Managers;
using Calvelix.Common.Dns.Notifiers;
using Calvelix.Common.Dns.Providers;
using Calvelix.Common.Notifications.Options;
using Calvelix.Common.Providers;
using Calvelix.Common.Service;
using Calvelix.Communication.Internal.Client.Common;
using Calvelix.Communication.Internal.Client.NamedPipes.Authentication;
using Calvelix.Domain;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.LoginWithCode;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Referral;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Options;
using Calvelix.Domain.ServerIncident;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.PasswordChange;
using Calvelix.Domain.SpeedTest;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Subscriptions.Options;
using Calvelix.Domain.Updates;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Setup.Options;
using Calvelix.Features.VPN.AutoConnect.Registration;
using Calvelix.Infrastructure;
using Calvelix.Infrastructure.Analytics;
using Calvelix.Infrastructure.AlternativeId.Services;
using Calvelix.Infrastructure.AlternativeId.Storage;
using Calvelix.Infrastructure.Antivirus.Survey;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.ApplicationCommunication.HubProxies;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.ApplicationCommunication.Providers;
using Calvelix.Infrastructure.Application.Managers;
using Calvelix.Infrastructure.Common.PowerProfile.Clients;
using Calvelix.Infrastructure.CustomLocation;
using Calvelix.Infrastructure.CustomLocation.Options;
using Calvelix.Infrastructure.CustomLocation.Repository;
using Calvelix.Infrastructure.DeviceInfo.Clients;
using Calvelix.Infrastructure.DeviceInfo.Managers;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Infrastructure.DeviceInfo.Repositories;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Infrastructure.Encryption.Decryptors;
using Calvelix.Infrastructure.Encryption.Encryptors;
using Calvelix.Infrastructure.Endpoints;
using Calvelix.Infrastructure.Experiments;
using Calvelix.Infrastructure.ExternalUserData;
using Calvelix.Infrastructure.Feedback;
using Calvelix.Infrastructure.Features;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.Infrastructure.Features.Authentication.Managers;
using Calvelix.Infrastructure.Features.Authentication.Providers;
using Calvelix.Infrastructure.Features.Authentication.Services;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.Infrastructure.Features.CleanWeb.Clients;
using Calvelix.Infrastructure.Features.DedicatedIp;
using Calvelix.Infrastructure.Features.DedicatedIp.Adapters;
using Calvelix.Infrastructure.Features.DedicatedIp.Clients;
using Calvelix.Infrastructure.Features.KillSwitch;
using Calvelix.Infrastructure.Features.ProcessMessaging.Registration;
using Calvelix.Infrastructure.Features.RestrictedMode.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Managers;
using Calvelix.Infrastructure.HostingEnvironment.PowerProfile.NativeMethods;
using Calvelix.Infrastructure.Locations;
using Calvelix.Infrastructure.LoginWithCode;
using Calvelix.Infrastructure.Migrations.DedicatedIp;
using Calvelix.Infrastructure.Migrations.DedicatedIp.ProcessManagers;
using Calvelix.Infrastructure.Migrations.MultiHop;
using Calvelix.Infrastructure.Networking;
using Calvelix.Infrastructure.Networking.DnsService.Providers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Providers;
using Calvelix.Infrastructure.Networking.Ethernet;
using Calvelix.Infrastructure.Networking.NetworkCommands;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Infrastructure.Networking.VPN;
using Calvelix.Infrastructure.Networking.Wifi;
using Calvelix.Infrastructure.Network;
using Calvelix.Infrastructure.Notifications.Repositories;
using Calvelix.Infrastructure.NotificationCenter;
using Calvelix.Infrastructure.NotificationCenter.Controllers;
using Calvelix.Infrastructure.NotificationCenter.InAppEvents;
using Calvelix.Infrastructure.NotificationCenter.Mapping;
using Calvelix.Infrastructure.NotificationCenter.Filtering;
using Calvelix.Infrastructure.NotificationCenter.Repository;
using Calvelix.Infrastructure.Onboarding;
using Calvelix.Infrastructure.Onboarding.Antivirus;
using Calvelix.Infrastructure.Payment;
using Calvelix.Infrastructure.Peripherals;
using Calvelix.Infrastructure.Ports;
using Calvelix.Infrastructure.Resiliency;
using Calvelix.Infrastructure.Resources;
using Calvelix.Infrastructure.Referral;
using Calvelix.Infrastructure.ServerIncident;
using Calvelix.Infrastructure.Settings;
using Calvelix.Infrastructure.Settings.LocalNetwork;
using Calvelix.Infrastructure.Settings.PasswordChange;
using Calvelix.Infrastructure.SensitiveSettings;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;
using Calvelix.Infrastructure.SpeedTest;
using Calvelix.Infrastructure.SpeedTest.Sockets;
using Calvelix.Infrastructure.Subscriptions;
using Calvelix.Infrastructure.System.Providers;
using Calvelix.Update;
using Calvelix.Infrastructure.Updates;
using Calvelix.Infrastructure.Updates.Options;
using Calvelix.Infrastructure.UserApps.Providers;
using Calvelix.Infrastructure.VPN.Resolvers;
using Calvelix.Infrastructure.WiFi;
using Calvelix.Locations.Managers;
using Calvelix.Products.Vpn.ConnectionDuration;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Persistence.LiteDb.Factories;
using Calvelix.Persistence.LiteDb.Options;
using Calvelix.Persistence.LiteDb.Repositories.Application;
using Calvelix.Persistence.LiteDb.Repositories.RestrictionsData;
using Calvelix.Persistence.LiteDb.Repositories.UserData;
using Calvelix.Persistence.LiteDb.Repositories.VpnSessionAnalytics;
using Calvelix.Restrictions.Service.Decipher;
using Calvelix.Settings.Providers;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Registration;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.Device.DeviceId;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Reactive.Scheduling;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.Scheduling.Registration;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Tasks;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Wmi;
using Calvelix.WinRT.Abstractions.WindowsSettings.Registration;
using Calvelix.Utilities.Windows.UserApps.Registration;
using Calvelix.Vpn.Connection.Managers;
using Calvelix.Vpn.FeatureAvailability.Registration;
using Calvelix.Vpn.VpnSessionStatistics.Registration;
using Environment = System.Environment;
using LocationResolver = Calvelix.Infrastructure.VPN.Resolvers.LocationResolver;
using IHttpClientFactory = Calvelix.API.Http.IHttpClientFactory;
using PowerStateManager = Calvelix.Common.PowerProfile.Managers.PowerStateManager;
using PowerStateSyncManager = Calvelix.Common.PowerProfile.Managers.PowerStateSyncManager;
using ResxProvider = Calvelix.Application.Languages.ResxProvider;
using WindowsDeviceService = Calvelix.Utilities.Device.WindowsDeviceService;
using WindowsVersionProviderUtilities = Calvelix.Utilities.OperatingSystem.WindowsVersionProvider;

namespace Calvelix.Application.Modules
{
    /// <summary>
    /// Marks the class as not localizable, so its string literals (configuration keys, parameter
    /// names, header and service names) are not treated as text to translate.
    /// </summary>
    [System.ComponentModel.LocalizableAttribute(false)]
    public class InfrastructureModule : ModuleBase
    {
        /// <summary>
        /// Static so the static helpers (ResolveUpdateUrl, BuildSurveyOptions, GetApiOptions) can
        /// read configuration. It stays null until a module instance is constructed. Because it is
        /// shared by all instances, those helpers see the configuration of whichever module was
        /// constructed last.
        /// </summary>
        private static IConfiguration _configuration = null!;

        /// <summary>
        /// The same configuration goes to the base class, whose Configuration property the instance
        /// helpers use, and into the static field, which the static helpers use.
        /// </summary>
        public InfrastructureModule(IConfiguration configuration)
            : base(configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Two kinds of registration are mixed here. Arguments built as plain values, such as
        /// options instances, the update URL or the created stopwatches, are computed right now
        /// while Load runs. Lambdas and ResolvedParameters run only when the component is first
        /// resolved. When a service is registered more than once, Autofac resolves the last
        /// registration by default, so moving lines can change which implementation wins.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // Base registrations go in first, so any registration below for the same service type
            // becomes the default over the base class's one.
            base.Load(builder);

            // Checked now, during registration, before the settings database registered in
            // RegisterPersistence can be resolved and opened. AppOptions.HadDbOnStartUp therefore
            // records whether the file was already on disk from an earlier run, not whether this
            // run has created it.
            var dbExists = File.Exists(DbPaths.SettingsFullPath);

            // Binds the "App" section and then runs the lambda on the bound object. The lambda
            // sets the flag and returns the same instance, so every other field comes from
            // configuration unchanged.
            builder.RegisterOptions<AppOptions>(_configuration, "App", a => {
                a.HadDbOnStartUp = dbExists;

                return a;
            });
            // Registered without SingleInstance, so every resolve of any of its interfaces gets a
            // fresh TaskStarter.
            builder.RegisterType<TaskStarter>().AsImplementedInterfaces();
            // A single hub connection serves the whole application. It is registered under the
            // interface's name as a string; RegisterHubs and the KillSwitchClient factory look it
            // up with that same name, so the three must stay identical. It is built on first
            // resolve from the application hub URL, the named-pipe authentication options wrapped
            // together with SettingsStorage, and the client connection authenticator.
            builder.Register(_ =>
            {
                return new Calvelix.Communication.Internal.Client.SignalR.Connections.ServiceHubConnection(CreateApplicationConnectionOptions(), new ExtendedTimeoutFeatureAuthOptionsProvider(CreateNamedPipeAuthenticationOptions(), _.Resolve<SettingsStorage>()), _.Resolve<Calvelix.Communication.Internal.Client.NamedPipes.Authentication.IClientConnectionAuthenticator>());
            }).Named<Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection>(nameof(Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection)).SingleInstance();

            // The named IServiceAvailabilityChecker registered here is what ServiceCheckHubProxy
            // resolves inside RegisterHubs. Both are resolved lazily, so the checker only has to
            // be registered, not registered first.
            RegisterServiceChecker(builder);
            RegisterHubs(builder);

            // The notifier is registered both by name and AsSelf. A named registration alone is
            // reachable only through ResolveNamed; AsSelf also allows a plain Resolve. Both routes
            // share the one SingleInstance object, built from the start-up monitor options and the
            // Caliburn event aggregator.
            builder.RegisterOptions<VpnServiceStartUpMonitorOptions>(Configuration, VpnServiceStartUpMonitorOptions.ConfigurationSection);
            builder.Register(_ => new EventLogServiceStartNotifier(_.Resolve<VpnServiceStartUpMonitorOptions>(), _.Resolve<Caliburn.Micro.IEventAggregator>()))
                .Named<EventLogServiceStartNotifier>(nameof(EventLogServiceStartNotifier))
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<ApplicationVersionDataManager>().AsSelf().SingleInstance();
            builder.RegisterType<VpnServiceConnectionStartManager>().AsSelf().SingleInstance();
            // The VPN hub connection is a single instance behind its interface; KillSwitchClient
            // and the hub proxies built below resolve this shared connection.
            builder.RegisterType<VpnHubConnection>().As<IVpnHubConnection>().SingleInstance();
            builder.RegisterType<WiFiManager>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<WifiConnection>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<EthernetService>().AsImplementedInterfaces().SingleInstance();
            // Registers the DnsClient lookup client whose server list comes from
            // DnsResolveOptions; see RegisterDnsLookupClient.
            RegisterDnsLookupClient(builder);
            builder.RegisterType<DnsClientResolver>().As<IDnsResolver>().SingleInstance();
            builder.RegisterType<UserAuthenticationManager>().As<IUserAuthenticationManager>().SingleInstance();
            builder.RegisterType<SubscriptionsController>().As<ISubscriptionsController>().SingleInstance();
            builder.RegisterType<FeedbackApi>().As<IFeedbackApi>().SingleInstance();
            // A concrete singleton ResiliencyHandler. The HTTP pipelines in this module do not
            // resolve it: CreateResiliencyHandler builds a separate instance for each pipeline,
            // and ServerStatusClient's ResiliencyHandler parameter is overridden the same way.
            builder.RegisterType<ResiliencyHandler>().SingleInstance();

            builder.RegisterType<PtrDomainProvider>().As<Calvelix.Domain.Deciphering.IPtrDomainProvider>().SingleInstance();
            builder.RegisterType<TimeBasedDomainProvider>().As<ITimeBasedDomainProvider>().SingleInstance();
            
            // The test URL is read from configuration now and is null if the key is missing. The
            // predicate matches every HttpClient constructor parameter and supplies the named
            // Basic client, a plain handler with no resiliency or DNS-resolving stage.
            builder
                .RegisterType<RestrictionModeController>()
                .WithParameter("originalTestUrl", Configuration["RestrictedModeOptions:OriginalTestUrl"])
                .WithParameter((a, b) => a.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.Basic))
                .As<IRestrictionModeController>().SingleInstance();
            builder.RegisterType<ComputerVpnStatusProvider>().AsImplementedInterfaces().SingleInstance();
            // NetworkInterfaceProvider and UpdaterCertificateValidator are registered per
            // dependency, so each consumer gets its own instance.
            builder.RegisterType<NetworkInterfaceProvider>().As<INetworkInterfaceProvider>();
            builder.RegisterType<UpdaterCertificateValidator>().AsImplementedInterfaces();
            // The update URL is chosen once, now, by ResolveUpdateUrl. A TypedParameter of type
            // string fills every string constructor parameter, so a second string parameter would
            // receive the same URL. The HttpClient is built by CreateUpdaterHttpClient when this
            // singleton is first resolved, and this one updater instance holds it.
            builder.RegisterType<CalvelixUpdater>()
                .WithParameter(new TypedParameter(typeof(string), ResolveUpdateUrl()))
                .WithParameter((a, b) => a.ParameterType == typeof(HttpClient), (_, __) => CreateUpdaterHttpClient(__))
                .As<ICalvelixUpdater>()
                .SingleInstance();
            // The version comes from the entry assembly. GetEntryAssembly can return null when
            // there is no managed entry point, and then a null Version is passed to the
            // constructor.
            builder.RegisterType<AppUpdater>().WithParameter(new TypedParameter(typeof(Version), Assembly.GetEntryAssembly()?.GetName().Version)).As<IAppUpdater>().SingleInstance();
            // There is no SingleInstance, so each consumer gets its own default serializer, and
            // settings changed by one consumer do not reach another.
            builder.Register(_ => JsonSerializer.CreateDefault());

            // The four cache paths are bound to parameter names. Renaming those parameters breaks
            // resolution at run time.
            builder.RegisterType<JsonToFileLocationsCache>()
                .WithParameter("generalFileName", DbPaths.GeneralLocationsFullPath)
                .WithParameter("doubleFileName", DbPaths.DoubleLocationsFullPath)
                .WithParameter("staticFileName", DbPaths.StaticLocationsFullPath)
                .WithParameter("obfuscatedFileName", DbPaths.ObfuscatedLocationsFullPath)
                .SingleInstance();

            builder.RegisterType<LocationFile>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<LocationBuilder>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<LocationsApiGateway>().AsSelf().SingleInstance();
            // AsSelf together with AsImplementedInterfaces on one SingleInstance registration
            // means the concrete type and every interface resolve to the same LocationsManager
            // object.
            builder.RegisterType<LocationsManager>().AsSelf().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<OptimalLocationManager>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<OptimalLocationFallback>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ExternalUserDataProvider>().As<IExternalUserDataProvider>().SingleInstance();
            builder.RegisterType<PasswordManager>().As<IPasswordManager>().SingleInstance();

            // The two authentication clients are per dependency; their hub proxies are registered
            // in RegisterHubs behind the connection-start and service-check wrappers.
            builder.RegisterType<AuthenticationClient>().AsImplementedInterfaces();
            builder.RegisterType<ExternalAuthenticationClient>().AsImplementedInterfaces();

            // Built by hand so that it receives the named service hub connection, which
            // constructor injection would not pick, together with the VPN hub connection and the
            // VPN connection manager.
            builder.Register(a => new KillSwitchClient(a.Resolve<IVpnHubConnection>(), a.ResolveNamed<Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection>(nameof(Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection)), a.Resolve<IVpnConnectionManager>()))
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();

            // The interface and the concrete type share one instance, so code that asks for either
            // sees the same split-tunnelling state.
            builder.RegisterType<IpSplitTunnelingClient>().As<IIpSplitTunnelingClient>().AsSelf().SingleInstance();
            builder.RegisterType<AppSplitTunnelClient>().As<IAppSplitTunnelClient>().SingleInstance();
            builder.RegisterType<BypasserSetupClient>().AsImplementedInterfaces();

            builder.RegisterType<RestrictedModeClient>().AsImplementedInterfaces();
            builder.RegisterType<VpnConnectionClient>().AsImplementedInterfaces();
            builder.RegisterType<DedicatedIpSensitiveStorageClient>().AsImplementedInterfaces();
            builder.RegisterType<CleanWebStatusProviderClient>().AsImplementedInterfaces();
            builder.RegisterType<RecentlyUsedAppsProvider>().As<IRecentlyUsedAppsProvider>().SingleInstance();
            builder.RegisterType<VpnConnectionStatisticsClient>().AsImplementedInterfaces();
            // Extension method that registers the user application provider components.
            builder.RegisterUserAppProvider();

            builder.RegisterType<UserMostPopularApplications>().As<IUserMostPopularApplications>().SingleInstance();
            // Autostart uses the run-key and value-name constants and the current executable path.
            // Environment.ProcessPath is read when the controller is first resolved and can be
            // null if the path is unavailable.
            builder.Register(_ => new WinAutoStartController(Constants.Common.AutoStartRunKey, Constants.Common.AutoStartValueName, Environment.ProcessPath))
                .As<IOsAutoStartController>()
                .SingleInstance();
            builder.RegisterType<ProcessHelper>().As<IProcessHelper>().SingleInstance();
            builder.RegisterType<NetshWrapper>().AsImplementedInterfaces().SingleInstance();

            // Per dependency: each consumer gets its own TransferredDataManager, though the type
            // is still resolvable both as itself and by its interfaces.
            builder.RegisterType<TransferredDataManager>().AsSelf().AsImplementedInterfaces();
            builder.RegisterType<LocalNetworkHubClient>().AsImplementedInterfaces().SingleInstance();
            // The service's tunnel hubs, one client a protocol, and the connection that switches between
            // them (the VPN connection manager drives it).
            builder.RegisterType<Calvelix.Infrastructure.Features.VpnConnection.Adapters.VpnConnectionAdapter>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<Calvelix.Infrastructure.VPN.WireguardConnectionHubClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<Calvelix.Infrastructure.VPN.OpenVpnConnectionHubClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<Calvelix.Domain.VPN.CompositeVpnConnection>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DiagnosticsHubClient>().As<IDiagnosticsClient>().SingleInstance();
            builder.RegisterType<ExperimentManager>().AsImplementedInterfaces().SingleInstance();
            // Fully qualified because the imported namespace Calvelix.Infrastructure.Referral has
            // the same name as the class.
            builder.RegisterType<Calvelix.Infrastructure.Referral.Referral>().As<IReferral>().AsSelf().SingleInstance();
            builder.RegisterType<LatencySocket>().SingleInstance();
            // Two separate SystemStopwatch objects are created now, so timeout timing and run-time
            // timing never share state. They are bound by parameter name, and nameof takes that
            // name from the properties. Renaming either property changes the name Autofac looks
            // for in the constructor.
            builder.RegisterType<SpeedTestService>()
                .As<ISpeedTestService>()
                .WithParameter(nameof(SpeedTestService.TimeoutStopwatch), new SystemStopwatch())
                .WithParameter(nameof(SpeedTestService.RunTimeStopwatch), new SystemStopwatch())
                .SingleInstance();
            builder.RegisterType<Aes256Cbc>().SingleInstance();
            // The constructor parameter named "key" receives a fixed string. Because the
            // registration is both AsSelf and by interface under SingleInstance, every consumer
            // shares one AesEncryption and therefore one key.
            builder.RegisterType<AesEncryption>()
                .AsImplementedInterfaces()
                .AsSelf()
                .WithParameter(new NamedParameter("key", "<message-encryption-key>"))
                .SingleInstance();

            // Both network adapter helpers are per dependency; each resolve builds a new object.
            builder.RegisterType<NetworkAdapterProvider>().As<INetworkAdapterProvider>();
            builder.RegisterType<NetworkAdapterHelper>().AsImplementedInterfaces();

            builder.RegisterType<LocationMetrics>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<Calvelix.Infrastructure.ServerIncident.ServerIncident>().As<IServerIncident>().SingleInstance();
            builder.RegisterType<PaymentMethodStatus>().As<IPaymentMethodStatus>().AsSelf().SingleInstance();
            builder.RegisterType<DnsResolutionEventNotifier>().AsImplementedInterfaces();
            // The ResolvedParameter is built once and given to the DoH resolver. It matches any
            // HttpClient parameter and supplies the named DohClient, registered in
            // RegisterClients.
            var dohResolverResolvedParameter = new ResolvedParameter((a, b) => a.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.DohClient));
            builder.RegisterType<DohResolver>().WithParameter(dohResolverResolvedParameter).AsImplementedInterfaces().AsSelf().SingleInstance();
            builder.RegisterType<ResolverViaAnycast>().As<IResolverViaAnycast>().SingleInstance();

            builder.RegisterType<ResxProvider>().AsSelf().SingleInstance();
            builder.RegisterType<DnsResolveOptionsProvider>().As<IDnsResolveOptionsProvider>().SingleInstance();
            builder.RegisterType<DnsResolveOptionsManager>().AsImplementedInterfaces().AsSelf().SingleInstance();
            // HostnameResolver is shared between its concrete type and IHostnameResolver; the
            // DNS-resolving HTTP handlers reach it indirectly through IHostnameResolverProvider.
            builder.RegisterType<HostnameResolver>().AsSelf().As<IHostnameResolver>().SingleInstance();
            builder.RegisterType<LocationResolver>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<LoginWithCodeManager>().As<ILoginWithCode>().SingleInstance();

            builder.RegisterType<IdacServiceClient>().As<IIdacServiceClient>().SingleInstance();
            builder.RegisterType<IdacServiceClientFactory>().As<IIdacServiceClientFactory>().SingleInstance();
            // Autofac applies decorators in registration order, each wrapping the previous result.
            // Resolving IIdacServiceClient gives the retry decorator around the logging decorator
            // around IdacServiceClient, so anything the retry decorator repeats passes through the
            // logging decorator each time.
            builder.RegisterDecorator<IdacServiceClientLoggingDecorator, IIdacServiceClient>();
            builder.RegisterDecorator<IdacServiceClientRetryDecorator, IIdacServiceClient>();
            // Reads the "Sdn" section now and registers the resulting object. Configuration
            // changes made after Load are not seen by consumers.
            builder.RegisterInstance(BuildSdnOptions()).SingleInstance();
            builder.RegisterType<IpRotatorFeature>().As<IIpRotatorFeature>().SingleInstance();
            builder.RegisterType<MultiHopFeature>().As<IMultiHopFeature>().SingleInstance();

            // On ARM64 the SDN unit manager is the empty implementation, registered per
            // dependency. Everywhere else it is SdnFeatureManager as a shared singleton. The
            // choice is fixed when Load runs.
            if (EnvironmentWrapper.IsArm64)
            {
                builder.RegisterType<EmptySdnUnitProviderManager>().AsImplementedInterfaces();
            }
            else
            {
                builder.RegisterType<SdnFeatureManager>().AsImplementedInterfaces().SingleInstance();
            }

            builder.RegisterType<IpRotatorStatus>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<IpRotatorStatusStatistics>().AsImplementedInterfaces().SingleInstance();
            // The check interval comes from the "defaultFeatureUpdateStatusTimeout" key. For
            // example, "00:05:00" gives five minutes. A missing key makes GetValue return
            // TimeSpan.Zero.
            builder.RegisterType<FeaturesManager>().AsImplementedInterfaces()
                .AsSelf()
                .WithParameter(new NamedParameter("featureCheckInterval", Configuration.GetValue<TimeSpan>("defaultFeatureUpdateStatusTimeout")))
                .SingleInstance();
            // Extension registration for antivirus product detection, configured from the same
            // configuration.
            builder.RegisterAntivirusProductDetection(Configuration);
            builder.RegisterType<WindowsDeviceService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FileSystemService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<TimeProviderObsolete>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<PingWrapper>().AsImplementedInterfaces();
            builder.RegisterType<NetworkPinger>().AsImplementedInterfaces();
            // Each HttpClient parameter of HttpPinger receives the shared NetworkPinger client,
            // whose timeout is the per-ping timeout set in CreateNetworkPingerHttpClient.
            builder.RegisterType<HttpPinger>()
                .WithParameter((a, b) => a.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.NetworkPinger))
                .AsImplementedInterfaces();
            builder.RegisterType<WindowsVersionProviderUtilities>().AsImplementedInterfaces().SingleInstance();
            // Release, the environment wrapper and the two resource repositories are per
            // dependency; the multi-hop location manager above them is shared.
            builder.RegisterType<Release>().As<IRelease>();
            builder.RegisterType<EnvironmentWrapper>().As<IEnvironment>();
            builder.RegisterType<ResourceRepository>().As<IResourceRepository>();
            builder.RegisterType<MultiHopLocationRepository>().As<IMultiHopLocationRepository>();
            builder.RegisterType<MultiHopLocationManager>().As<IMultiHopLocationManager>().SingleInstance();
            // The multi-hop default-location migration is per dependency and exposed under all of
            // its interfaces, so code that collects migrations by interface finds it.
            builder.RegisterType<InsertMultiHopDefaultLocationsDatabaseMigration>().AsImplementedInterfaces();
            builder.RegisterType<RegistryProvider>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FeatureFeedbackRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<OnboardingRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DialogSettingsRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<SystemStopwatch>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DedicatedIpSensitiveStorageAdapter>().AsImplementedInterfaces().AsSelf().SingleInstance();
            // A concrete singleton whose string constructor parameter receives the
            // sensitive-settings file path. This is a different file from the settings database
            // opened in RegisterPersistence.
            builder.RegisterType<LiteDbSensitiveDataStorage>()
                .WithParameter(new TypedParameter(typeof(string), DbPaths.SensitiveSettingsFullPath))
                .SingleInstance();
            // The dedicated IP migration pieces are per dependency, so each run of the migration
            // gets fresh objects.
            builder.RegisterType<DedicatedIpSensitiveDataMigration>().AsImplementedInterfaces();
            builder.RegisterType<DedicatedIpMigrationManager>().AsImplementedInterfaces();
            builder.RegisterType<VpnConnectionDuration>().AsImplementedInterfaces().AsSelf().SingleInstance();
            builder.RegisterType<VpnNetworkStatusStatistics>().AsImplementedInterfaces().AsSelf().SingleInstance();
            builder.RegisterType<DedicatedIpService>().AsImplementedInterfaces().AsSelf().SingleInstance();
            builder.RegisterType<AppVersionProvider>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<NetworkProfileManager>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ClientConnectionAuthenticator>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DefaultSchedulerProvider>().AsImplementedInterfaces();
            RegisterAuthenticationComponents(builder);
            builder.RegisterMemoryCache();
            // The parser receives its own empty ConfigurationBuilder, created now, separate from
            // the application's configuration.
            builder.RegisterType<ConfigurationParser>().AsImplementedInterfaces()
                .WithParameter(new TypedParameter(typeof(IConfigurationBuilder), new ConfigurationBuilder()))
                .SingleInstance();
            builder.RegisterType<CustomLocationImporter>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<CustomLocationRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<AntivirusStartupSettingsRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<NotificationCategoryRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DeviceInfoRepository>().AsImplementedInterfaces().SingleInstance();
            // From here on, most registrations are grouped into helper methods. Their order only
            // matters for the domain resolution below and for services that are registered more
            // than once.
            RegisterPowerProfiles(builder);
            RegisterNotificationCenterComponents(builder);
            // Reads several option sections into instances right away, so configuration errors in
            // those sections surface during Load.
            RegisterOptions(builder);
            // This runs during Load, not at resolve time. It must stay before RegisterClients,
            // which asks DomainResolver for the base domain and builds the base URL that the core
            // HTTP clients capture.
            DomainResolver.ResolveDomains(GetDomainOptions());
            RegisterProviders(builder);
            RegisterClients(builder);
            RegisterAnalytics(builder);
            RegisterAntivirusRateSurvey(builder);
            RegisterNetworkObservers(builder);
            RegisterAlternativeIdComponents(builder);
            // The clipboard wrapper is per dependency.
            builder.RegisterType<SystemClipboard>().As<IClipboard>();
            // Extension registrations for VPN session statistics, bound from Configuration.
            builder.RegisterVpnSessionStatistics(Configuration);
            RegisterPersistence(builder);
            builder.RegisterFeatureAvailability();

            // The device info client and its synchronization manager are shared; the manager is
            // also resolvable as its concrete type.
            builder.RegisterType<DeviceInfoClient>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DeviceInfoSynchronizationManager>().AsImplementedInterfaces().AsSelf().SingleInstance();
            // The last four calls are extension registrations for scheduling, process messaging,
            // auto-connect and Windows settings.
            builder.RegisterScheduler();
            builder.RegisterProcessMessaging();
            builder.RegisterAutoConnect();
            builder.RegisterWindowsSettings();
        }

        /// <summary>
        /// Per-request data providers are per dependency. The device info provider and the CPU,
        /// RAM, system drive and adapter info providers are shared singletons.
        /// </summary>
        private static void RegisterProviders(ContainerBuilder a)
        {
            a.RegisterType<ConstrainedUrlProvider>().AsImplementedInterfaces();
            a.RegisterType<DeviceDataProvider>().AsImplementedInterfaces();
            a.RegisterType<DimensionsProvider>().AsImplementedInterfaces();
            a.RegisterType<HostnameResolverProvider>().AsImplementedInterfaces();
            a.RegisterType<UserDataProvider>().AsImplementedInterfaces();
            a.RegisterType<DeviceInfoProvider>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<DeviceIdProvider>().AsImplementedInterfaces();
            a.RegisterType<WmiProvider>().AsImplementedInterfaces();
            a.RegisterType<CpuInfoProvider>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<RamInfoProvider>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<SystemDriveInfoProvider>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<AdapterInfoProvider>().AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// All three alternative ID components are singletons; the repository is exposed under all
        /// of its interfaces.
        /// </summary>
        private static void RegisterAlternativeIdComponents(ContainerBuilder a)
        {
            a.RegisterType<AlternativeIdRepository>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<AlternativeIdProfileService>().As<IAlternativeIdProfileService>().SingleInstance();
            a.RegisterType<AlternativeIdPhoneNumberService>().As<IAlternativeIdPhoneNumberService>().SingleInstance();
        }

        /// <summary>
        /// Every notification center component is a singleton except the repository, which is
        /// created for each consumer.
        /// </summary>
        private static void RegisterNotificationCenterComponents(ContainerBuilder a)
        {
            a.RegisterType<NotificationCenterController>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<NotificationCenterService>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<InAppNotificationMapper>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<NotificationCenterMandatoryFilter>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<NotificationCenterRepository>().AsImplementedInterfaces();
            a.RegisterType<NotificationCenterEvents>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<NotificationCenterEventLoop>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<NotificationCenterEventsController>().AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// Debug builds register DebugServiceAvailabilityChecker and return early; other builds get
        /// ServiceAvailabilityChecker. Both are registered under the interface's name so
        /// ServiceCheckHubProxy can find them with ResolveNamed. Neither is SingleInstance.
        /// </summary>
        private static void RegisterServiceChecker(ContainerBuilder a)
        {
            if (_environmentNameProvider.IsDebug)
            {
                a.RegisterType<DebugServiceAvailabilityChecker>().AsImplementedInterfaces().Named<IServiceAvailabilityChecker>(nameof(IServiceAvailabilityChecker));
                return;
            }

            a.RegisterType<ServiceAvailabilityChecker>().AsImplementedInterfaces().Named<IServiceAvailabilityChecker>(nameof(IServiceAvailabilityChecker));
        }

        /// <summary>
        /// Token parsing, refresh and renewal evaluation are per dependency. AuthTokenProvider is a
        /// singleton. The two token storage managers are registered as their concrete types only.
        /// </summary>
        private static void RegisterAuthenticationComponents(ContainerBuilder a)
        {
            a.RegisterType<JwtTokenParser>().AsImplementedInterfaces();
            a.RegisterType<TokenRefreshService>().AsImplementedInterfaces();
            a.RegisterType<TokenRenewalEvaluator>().AsImplementedInterfaces();
            a.RegisterType<AuthTokenProvider>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<TokenStorageManager>().AsSelf();
            a.RegisterType<TokenStorageSynchronizationManager>().AsSelf();
        }

        /// <summary>
        /// Three proxy builders all target the same named service hub connection and are given the
        /// same connection wait. They differ in how many wrapping proxies each hub gets, and the
        /// hubs are split between them below.
        /// </summary>
        private static void RegisterHubs(ContainerBuilder a)
        {
            // The 75-second value is passed to all three builders, so every hub proxy registered
            // here gets the same connection wait.
            var connectionWaitTime = TimeSpan.FromSeconds(75);

            // Plain builder: hubs registered through it get connection waiting and logging, but no
            // service check or connection start.
            var proxyRegistrationBuilder = new HubProxyRegistrationBuilder(a, nameof(Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection))
                .WithConnectionWait(connectionWaitTime)
                .WithLogging();

            // Debug builds use a different service name. The name goes into every
            // ServiceCheckHubProxy built below, together with the named availability checker.
            var serviceName = _environmentNameProvider.IsDebug ? "cc" : "CalvelixService";

            // Hubs registered through this builder are wrapped in ServiceCheckHubProxy before
            // logging.
            var serviceRequiredApplicationHubProxyRegistrationBuilder = new HubProxyRegistrationBuilder(a, nameof(Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection))
                .WithConnectionWait(connectionWaitTime)
                .WithProxy((proxy, b) => new Calvelix.Communication.Internal.Client.SignalR.HubProxies.ServiceCheckHubProxy(proxy, b.ResolveNamed<Calvelix.Communication.Internal.Client.Common.IServiceAvailabilityChecker>(nameof(Calvelix.Communication.Internal.Client.Common.IServiceAvailabilityChecker)), serviceName))
                .WithLogging();

            // Adds a ConnectionStartHubProxy, which receives IVpnHubConnector, ahead of the
            // service check. It is used for the authentication, VPN connection and two-factor
            // hubs.
            var serviceRequiredApplicationHubProxyRegistrationWithStartConnectionBuilder = new HubProxyRegistrationBuilder(a, nameof(Calvelix.Communication.Internal.Client.SignalR.Connections.IServiceHubConnection))
                .WithConnectionWait(connectionWaitTime)
                .WithProxy((proxy, b) => new ConnectionStartHubProxy(proxy, b.Resolve<IVpnHubConnector>()))
                .WithProxy((proxy, b) => new Calvelix.Communication.Internal.Client.SignalR.HubProxies.ServiceCheckHubProxy(proxy, b.ResolveNamed<Calvelix.Communication.Internal.Client.Common.IServiceAvailabilityChecker>(nameof(Calvelix.Communication.Internal.Client.Common.IServiceAvailabilityChecker)), serviceName))
                .WithLogging();

            // The two-type form takes a server contract and a client contract; it is used here and
            // for the diagnostics hub.
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.VpnMessageBridge.IVpnMessageBridgeHubServer, Calvelix.ServiceContracts.VpnMessageBridge.IVpnMessageBridgeHubClient>(Calvelix.ServiceContracts.VpnMessageBridge.VpnMessageBridgeHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.SplitTunneling.IAppSplitTunnelHub>(Calvelix.ServiceContracts.SplitTunneling.AppSplitTunnelHub.EndpointName);

            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.KillSwitch.IKillSwitchHub>(Calvelix.ServiceContracts.KillSwitch.KillSwitchHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.SplitTunneling.IIpSplitTunnelingHub>(Calvelix.ServiceContracts.SplitTunneling.IpSplitTunnelingHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.SplitTunneling.IBypasserSetupHub>(Calvelix.ServiceContracts.SplitTunneling.BypasserSetupHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.FeaturesAvailability.Hubs.IFeatureHub>(Calvelix.ServiceContracts.FeaturesAvailability.Hubs.FeatureHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.RestrictedMode.Hubs.IRestrictedModeHub>(Calvelix.ServiceContracts.RestrictedMode.Hubs.RestrictedModeHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.DedicatedIp.Hubs.IDedicatedIpStorageHub>(Calvelix.ServiceContracts.DedicatedIp.Hubs.DedicatedIpStorageHub.EndpointName);
            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.Common.PowerProfile.Hubs.IPowerStateHub>(Calvelix.ServiceContracts.Common.PowerProfile.Hubs.PowerStateHub.EndpointName);

            proxyRegistrationBuilder.Register<Calvelix.ServiceContracts.Diagnostics.Hubs.IDiagnosticsHubServer, Calvelix.ServiceContracts.Diagnostics.Hubs.IDiagnosticsHubClient>(Calvelix.ServiceContracts.Diagnostics.Hubs.DiagnosticsHub.EndpointName);
            // Device info, connection statistics, web content blocker and CleanWeb settings hubs
            // go through the service-check builder.
            serviceRequiredApplicationHubProxyRegistrationBuilder.Register<Calvelix.ServiceContracts.Application.DeviceInfo.Hubs.IDeviceInfoHub>(Calvelix.ServiceContracts.Application.DeviceInfo.Hubs.DeviceInfoHub.EndpointName);
            serviceRequiredApplicationHubProxyRegistrationBuilder.Register<Calvelix.ServiceContracts.VpnConnection.Hubs.IVpnConnectionStatisticsHub>(Calvelix.ServiceContracts.VpnConnection.Hubs.VpnConnectionStatisticsHub.EndpointName);
            serviceRequiredApplicationHubProxyRegistrationBuilder.Register<Calvelix.ServiceContracts.WebContentBlocker.Hubs.IWebContentBlockerHub>(Calvelix.ServiceContracts.WebContentBlocker.Hubs.WebContentBlockerHub.EndpointName);
            serviceRequiredApplicationHubProxyRegistrationBuilder.Register<Calvelix.ServiceContracts.CleanWeb.Hubs.ICleanWebSettingsHub>(Calvelix.ServiceContracts.CleanWeb.Hubs.CleanWebSettingsHub.EndpointName);

            // These four hubs go through the builder that adds both the connection-start and the
            // service-check proxies.
            serviceRequiredApplicationHubProxyRegistrationWithStartConnectionBuilder.Register<Calvelix.ServiceContracts.Authentication.Hubs.IAuthenticationHub>(Calvelix.ServiceContracts.Authentication.Hubs.AuthenticationHub.EndpointName);
            serviceRequiredApplicationHubProxyRegistrationWithStartConnectionBuilder.Register<Calvelix.ServiceContracts.Authentication.Hubs.IExternalAuthenticationHub>(Calvelix.ServiceContracts.Authentication.Hubs.ExternalAuthenticationHub.EndpointName);
            serviceRequiredApplicationHubProxyRegistrationWithStartConnectionBuilder.Register<Calvelix.ServiceContracts.VpnConnection.Hubs.IVpnConnectionHub>(Calvelix.ServiceContracts.VpnConnection.Hubs.VpnConnectionHub.EndpointName);
            serviceRequiredApplicationHubProxyRegistrationWithStartConnectionBuilder.Register<Calvelix.ServiceContracts.WebContentBlocker.Hubs.ITwoFactorAuthenticationHub>(Calvelix.ServiceContracts.WebContentBlocker.Hubs.TwoFactorAuthenticationHub.EndpointName);
        }

        /// <summary>
        /// Static because it needs nothing from configuration, only the application hub URL
        /// constant.
        /// </summary>
        private static Calvelix.Communication.Internal.Client.SignalR.Options.ConnectionOptions CreateApplicationConnectionOptions() => new(Constants.Application.ApplicationHubUrl);

        /// <summary>
        /// Binds the "NamedPipeAuthentication" section and then overrides PipeName with the
        /// constant. The section must exist: Get returns null for a missing section, and the with
        /// expression would then fail.
        /// </summary>
        private Calvelix.Communication.Internal.Client.NamedPipes.Options.NamedPipeAuthenticationOptions CreateNamedPipeAuthenticationOptions() => Configuration.GetSection("NamedPipeAuthentication").Get<Calvelix.Communication.Internal.Client.NamedPipes.Options.NamedPipeAuthenticationOptions>() with { PipeName = Constants.Application.NamedPipeAuthenticationPipeName };

        /// <summary>
        /// Reads the "Sdn" section; the null-forgiving operator only silences the compiler, and Get
        /// returns null if the section is missing.
        /// </summary>
        private SdnOptions BuildSdnOptions()
        {
            return Configuration.GetSection("Sdn").Get<SdnOptions>()!;
        }

        /// <summary>
        /// Reads the "Network" section; RegisterNetworkObservers registers the result, and
        /// CreateNetworkPingerHttpClient later resolves it for its timeout.
        /// </summary>
        private NetworkOptions BuildNetworkOptions()
        {
            return Configuration.GetSection("Network").Get<NetworkOptions>()!;
        }

        /// <summary>
        /// Static, so it reads the static field rather than the Configuration property. A missing
        /// "SurveyStartUpDelay" key gives a zero delay.
        /// </summary>
        private static AntivirusRateSurveyOptions BuildSurveyOptions()
        {
            var startUpDelay = _configuration.GetValue<TimeSpan>("SurveyStartUpDelay");
            return new AntivirusRateSurveyOptions(startUpDelay);
        }

        /// <summary>
        /// Precedence runs from the command line, to the options, to the default. Launching with
        /// "--ci-update" (exact match) returns UpdaterUrls.Next whatever the configuration says.
        /// Otherwise IsCiTest set to true in "UpdaterOptions" returns UpdaterUrls.NextTest, and
        /// anything else returns UpdaterUrls.Current.
        /// </summary>
        private static string ResolveUpdateUrl()
        {
            // GetCommandLineArgs includes the executable path as its first element; it never
            // equals the flag, so that element does no harm.
            if (Environment.GetCommandLineArgs().Any(a => a == "--ci-update"))
            {
                return UpdaterUrls.Next;
            }

            var updaterOptions = _configuration.CreateOptions<UpdaterOptions>("UpdaterOptions");

            if (updaterOptions.IsCiTest)
            {
                return UpdaterUrls.NextTest;
            }

            return UpdaterUrls.Current;
        }

        /// <summary>
        /// The first five options are read into instances now and registered AsSelf. The rest go
        /// through the RegisterOptions extension with their section names.
        /// </summary>
        private void RegisterOptions(ContainerBuilder a)
        {
            var notificationCenterOptions = GetNotificationCenterOptions();
            a.RegisterInstance(notificationCenterOptions).AsSelf().SingleInstance();

            var connectionRatingOptions = GetConnectionRatingOptions();
            a.RegisterInstance(connectionRatingOptions).AsSelf().SingleInstance();

            var timeFormatOptions = GetTimeFormatOptions();
            a.RegisterInstance(timeFormatOptions).AsSelf().SingleInstance();

            var displayOptions = GetNotificationDisplayOptions();
            a.RegisterInstance(displayOptions).AsSelf().SingleInstance();

            SubscriptionOptions subscriptionOptions = GetSubscriptionOptions();
            a.RegisterInstance(subscriptionOptions).AsSelf().SingleInstance();

            a.RegisterOptions<NotificationOptions>(Configuration, "NotificationOptions");
            a.RegisterOptions<Calvelix.API.Options.ApiOptions>(Configuration, "ApiOptions");
            a.RegisterOptions<Calvelix.API.Options.NotificationCenterApiOptions>(Configuration, "NotificationCenterApiOptions");
            a.RegisterOptions<Calvelix.API.Options.RefreshTokenOptions>(Configuration, "RefreshTokenOptions");
            a.RegisterOptions<Calvelix.API.Options.SubscriptionApiOptions>(Configuration, "SubscriptionApiOptions");

            // Only non-release builds may override experiments. In release builds the bound
            // ConcreteExperimentsOptions is copied with ExperimentsToOverride set to an empty
            // array, so any overrides in configuration are dropped.
            var canOverrideExperiments = new EnvironmentNameProvider().IsRelease == false;
            a.RegisterOptions<Calvelix.Infrastructure.Experiments.ConcreteExperimentsOptions>(Configuration, "ConcreteExperimentsOptions", 
                a => canOverrideExperiments ? a : a with { ExperimentsToOverride = Array.Empty<Domain.Experiments.Models.Experiment>() });

            a.RegisterOptions<Calvelix.Infrastructure.Networking.DnsService.Options.DnsResolveOptions>(Configuration, "DnsResolveOptions");
            a.RegisterOptions<Calvelix.Infrastructure.Experiments.ExperimentOptions>(Configuration, "ExperimentOptions");
            a.RegisterOptions<Calvelix.VPN.WireguardOptions>(Configuration, "WireguardOptions");
            a.RegisterOptions<CompanyChannelOptions>(Configuration, "CompanyChannelOptions");
            a.RegisterOptions<Calvelix.Infrastructure.Ports.PortCheckOptions>(Configuration, "PortCheckOptions");
            a.RegisterOptions<AntivirusOptions>(Configuration, "AntivirusOptions");
            a.RegisterOptions<AntivirusArmOptions>(Configuration, "AntivirusArmOptions");
        }
        
        /// <summary>
        /// Same not-localizable marker as on the class, covering the header values, URLs and
        /// configuration keys in this method.
        /// </summary>
        [System.ComponentModel.LocalizableAttribute(false)]
        private void RegisterClients(ContainerBuilder a)
        {
            // Formatted once and passed as the "appVersion" parameter to ConnectionRating and
            // ApiClient; see FormatAppVersion for the four-part format.
            var appVersionFormatted = FormatAppVersion(Assembly.GetEntryAssembly()?.GetName().Version);
            var domain = DomainResolver.ResolveBaseDomain();
            // The base URL is computed once here and captured by the lambdas that create the core,
            // token, anonymous, analytics and authorization clients.
            var baseUrl = ApiEndpointUrlHelpers.CreateCalvelixRootUrl(domain);

            // Read now through the static getter. Only DefaultHttpClientTimeoutDelay is used, for
            // the custom-timeout client.
            var apiOptions = GetApiOptions();
            // Reads the "RefreshTokenSettings" section, a different key from the
            // "RefreshTokenOptions" section bound in RegisterOptions. This instance is registered
            // later in Load, and Autofac resolves the last registration of a service by default.
            var tokenRefreshSettings = GetRefreshTokenSettings();
            a.RegisterInstance(tokenRefreshSettings).AsSelf();

            a.RegisterType<HttpClientFactory>().AsImplementedInterfaces();
            a.RegisterOptions<Calvelix.API.Options.HttpClientOptions>(Configuration, "HttpClientOptions");
            // The secret is computed once, now, and bound by the parameter name taken from the
            // property with nameof. The provider is per dependency and ExternallyOwned, so the
            // container never disposes the instances it creates.
            a
                .RegisterType<CertificateProvider>()
                .WithParameter(nameof(CertificateProvider.CertificateSecret), GetMtlsCertificateSecret())
                .As<ICertificateProvider>()
                .ExternallyOwned();
            // One shared MTlsHandler instance is passed into both the token client pipeline and
            // the authorization client pipeline.
            a.RegisterType<MTlsHandler>().AsSelf().AsImplementedInterfaces().SingleInstance();
            // WindowsDeviceService is also registered in Load; this later registration becomes the
            // default for its interfaces.
            a.RegisterType<WindowsDeviceService>().AsImplementedInterfaces().SingleInstance();
            // Each HttpClient parameter of the WireGuard API client receives the shared
            // CoreClientWithToken client.
            a.RegisterType<WireguardApiClient>()
                .WithParameter((q, _) => q.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.RegisterType<ConnectionRating>()
                .WithParameter("appVersion", appVersionFormatted)
                .AsImplementedInterfaces()
                .SingleInstance();
            a.RegisterType<PortScanner>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<VpnPortProvider>().AsImplementedInterfaces().SingleInstance();
            // The parameter whose name is HttpClientNames.ServerStatusClientKey receives the
            // client name string, not an HttpClient. The user agent is computed now, and the
            // ResiliencyHandler parameter gets a freshly built handler rather than the singleton
            // registered in Load.
            a.RegisterType<ServerStatusClient>()
                .WithParameter(HttpClientNames.ServerStatusClientKey, HttpClientNames.ServerStatusClient)
                .WithParameter("userAgent", GetUserAgentHeader())
                .WithParameter((v, _) => v.ParameterType == typeof(ResiliencyHandler), (_, __) => CreateResiliencyHandler(__))
                .As<IServerStatusClient>()
                .SingleInstance();
            a.RegisterType<UserSettingsRegistryRepository>().AsImplementedInterfaces().SingleInstance();
            // SystemStopwatch is also registered as a singleton in Load. This later per-dependency
            // registration is the default, so each consumer now gets its own stopwatch.
            a.RegisterType<SystemStopwatch>().AsImplementedInterfaces();
            a.RegisterType<EventSchedulerFactory>().AsImplementedInterfaces();
            a.RegisterType<NotificationCenterApiClient>()
                .WithParameter((x, _) => x.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.NotificationCenterClient))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.RegisterType<SessionAnalyticsApiClient>()
                .WithParameter((y, _) => y.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.AnalyticsClient))
                .AsImplementedInterfaces()
                .SingleInstance();
            // Each named client is built on first resolve and then shared. Because each name calls
            // its factory separately, clients built the same way are still distinct objects with
            // distinct handler instances.
            a.Register(_ => CreateCoreTokenHttpClient(_, baseUrl)).Named<HttpClient>(HttpClientNames.CoreClientWithToken).SingleInstance();
            a.Register(_ => CreateAuthorizationHttpClient(_, baseUrl)).Named<HttpClient>(HttpClientNames.AuthClient).SingleInstance();
            a.Register(_ => CreateCoreApiHttpClient(_, baseUrl)).Named<HttpClient>(HttpClientNames.AnonymousClient).SingleInstance();
            // A method group is used here because the factory needs the instance Configuration to
            // read the restricted-mode timeout.
            a.Register(CreateRestrictionModeHttpClient).Named<HttpClient>(HttpClientNames.CheckIfRestrictedModeClient).SingleInstance();
            a.Register(CreateNetworkPingerHttpClient).Named<HttpClient>(HttpClientNames.NetworkPinger).SingleInstance();
            // Same pipeline as the core API client, but with
            // ApiOptions.DefaultHttpClientTimeoutDelay as the request timeout instead of
            // HttpClient's default.
            a.Register(_ => CreateCoreApiHttpClient(_, baseUrl, apiOptions.DefaultHttpClientTimeoutDelay)).Named<HttpClient>(HttpClientNames.BasicClientWithCustomTimeout).SingleInstance();
            // The widget client uses a fixed absolute address, a bare handler and an Accept header
            // of application/json. It gets no user agent, resiliency or logging handlers.
            a.Register(_ =>
                {
                    var httpClient = _.Resolve<IHttpClientFactory>().Create("https://widget.calvelix.com/settings/support/chat", new HttpClientHandler());
                    httpClient.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    return httpClient;
                })
                .Named<HttpClient>(HttpClientNames.WidgetClient)
                .SingleInstance();
            // The named clients that the API and infrastructure clients resolve: CoreClient is the core API
            // pipeline without a token; Basic and DohClient are plain clients (the DoH resolver must not
            // go through the DNS-resolving handler that calls it); the analytics sessions go to the core
            // API; the notification center to its own address from the settings.
            a.Register(_ => CreateCoreApiHttpClient(_, baseUrl)).Named<HttpClient>(HttpClientNames.CoreClient).SingleInstance();
            a.Register(_ => _.Resolve<IHttpClientFactory>().Create(new HttpClientHandler())).Named<HttpClient>(HttpClientNames.Basic).SingleInstance();
            a.Register(_ => _.Resolve<IHttpClientFactory>().Create(new HttpClientHandler())).Named<HttpClient>(HttpClientNames.DohClient).SingleInstance();
            a.Register(_ => CreateCoreApiHttpClient(_, baseUrl)).Named<HttpClient>(HttpClientNames.AnalyticsClient).SingleInstance();
            // The base URL is read from configuration when the client is first resolved. The
            // pipeline has the plain handler, resiliency, logging and exception handling, with no
            // DNS-resolving, token or device-ID stage.
            a.Register(_ => _.Resolve<IHttpClientFactory>().Create(Configuration.GetValue<string>("NotificationCenterApiOptions:BaseUrl"), new HttpClientHandler(), CreateResiliencyHandler(_), new LoggingHandler(), new ExceptionHandler()))
                .Named<HttpClient>(HttpClientNames.NotificationCenterClient).SingleInstance();
            a.RegisterType<NotificationCenterAuthorizationInfoProvider>().AsImplementedInterfaces().AsSelf().SingleInstance();
            // TokenClient is registered twice, first over the anonymous client and then over the
            // core client. A plain Resolve<TokenClient> returns the later one; the
            // anonymous-client instance appears only when all registrations are enumerated.
            a.Register(_ => new TokenClient(_.ResolveNamed<HttpClient>(HttpClientNames.AnonymousClient)))
                .SingleInstance();
            a.Register(_ => new TokenClient(_.ResolveNamed<HttpClient>(HttpClientNames.CoreClient)))
                .SingleInstance();
            // ApiClient gets the formatted version and the CoreClient pipeline for every
            // HttpClient parameter.
            a.RegisterType<ApiClient>()
                .WithParameter("appVersion", appVersionFormatted)
                .WithParameter((_, __) => _.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.CoreClient))
                .AsImplementedInterfaces()
                .SingleInstance();
            // UserClient uses the CoreClientWithToken pipeline, which carries the mTLS and
            // device-ID handlers.
            a.RegisterType<UserClient>()
                .WithParameter((_, __) => _.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken))
                .AsImplementedInterfaces()
                .SingleInstance();
            // AuthorizationApiClient is the one consumer of AuthClient, the pipeline that combines
            // mTLS, token renewal and authentication handlers.
            a.RegisterType<AuthorizationApiClient>()
                .WithParameter((_, __) => _.ParameterType == typeof(HttpClient), (_, __) => __.ResolveNamed<HttpClient>(HttpClientNames.AuthClient))
                .AsImplementedInterfaces()
                .SingleInstance();
            // Hand-built API clients pick their pipeline explicitly: the dedicated IP, alternative
            // ID, onboarding and beta testing clients use CoreClientWithToken. The alert,
            // antivirus, survey and subscription clients use AnonymousClient.
            a.Register(_ => new DedicatedIpApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken)))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.Register(_ => new AlertApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.AnonymousClient)))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.Register(_ => new AntivirusApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.AnonymousClient), _.Resolve<Calvelix.Utilities.FileSystem.IFileSystemService>()))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.Register(_ => new SurveyApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.AnonymousClient)))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.Register(_ => new Calvelix.API.AlternativeId.AlternativeIdApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken)))
                .AsImplementedInterfaces()
                .SingleInstance();
            // The subscription client also receives its own options and ApiOptions, both resolved
            // from the RegisterOptions bindings.
            a.Register(_ => new SubscriptionApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.AnonymousClient), _.Resolve<Calvelix.API.Options.SubscriptionApiOptions>(), _.Resolve<Calvelix.API.Options.ApiOptions>()))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.Register(_ => new OnboardingApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken)))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.Register(_ => new BetaTestingApiClient(_.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken)))
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        /// <summary>
        /// The two decorators apply in registration order. IAntivirusRateSurveyService resolves to
        /// the answers-cache decorator around the cache decorator around the service. The survey
        /// options are read now through the static helper.
        /// </summary>
        private static void RegisterAntivirusRateSurvey(ContainerBuilder a)
        {
            a.RegisterType<AntivirusRateSurveyService>().AsImplementedInterfaces().SingleInstance();
            a.RegisterDecorator<AntivirusRateSurveyCacheDecorator, IAntivirusRateSurveyService>();
            a.RegisterDecorator<AntivirusRateSurveyAnswersCacheDecorator, IAntivirusRateSurveyService>();
            a.RegisterType<AntivirusRateSurveyRepository>().As<IAntivirusRateSurveyRepository>();
            a.RegisterInstance(BuildSurveyOptions()).SingleInstance();
        }

        /// <summary>
        /// NetworkOptions is registered as an instance read now. The availability checker is per
        /// dependency, while both observers are shared and also resolvable as their concrete types.
        /// </summary>
        private void RegisterNetworkObservers(ContainerBuilder a)
        {
            a.RegisterInstance(BuildNetworkOptions());
            a.RegisterType<NetworkAvailabilityChecker>().As<INetworkAvailabilityChecker>();
            a.RegisterType<NetworkObserver>().AsSelf().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<VpnNetworkAvailabilityObserver>().AsSelf().AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// The native-method wrapper is per dependency; the hub client, observer and both power
        /// state managers are singletons.
        /// </summary>
        private static void RegisterPowerProfiles(ContainerBuilder a)
        {
            a.RegisterType<PowerManagementNativeMethodsWrapper>().AsImplementedInterfaces();
            a.RegisterType<PowerStateHubClient>().AsImplementedInterfaces().SingleInstance();
            a.RegisterType<Calvelix.Common.PowerProfile.Observers.PowerEventObserver>().AsSelf().SingleInstance();
            a.RegisterType<PowerStateManager>().AsSelf().SingleInstance();
            a.RegisterType<PowerStateSyncManager>().AsSelf().SingleInstance();
        }

        /// <summary>
        /// Two separate LiteDB databases are set up, settings and analytics. Each is registered
        /// under its own name, and each repository receives the right one through a
        /// ResolvedParameter that matches its ILiteDatabase constructor parameter.
        /// </summary>
        private void RegisterPersistence(ContainerBuilder a)
        {
            var settingsPersistenceOptions = GetSettingsPersistenceOptions();
            var analyticsPersistenceOptions = GetAnalyticsPersistenceOptions();

            a.RegisterType<DatabaseFactory>().AsImplementedInterfaces();
            // The settings database is created through the factory's CreateShared on first resolve
            // and then held as one shared instance for all settings repositories.
            a.Register(_ => _.Resolve<IDatabaseFactory>().CreateShared(settingsPersistenceOptions)).Named<LiteDB.ILiteDatabase>(Constants.DbName.Settings).SingleInstance();

            // The parameter object is reused for each settings repository below. Its predicate
            // matches any ILiteDatabase parameter, and its value is looked up by the Settings
            // name.
            var liteDbResolvedParameter = new ResolvedParameter((_, __) => _.ParameterType == typeof(LiteDB.ILiteDatabase), (_, __) => __.ResolveNamed<LiteDB.ILiteDatabase>(Constants.DbName.Settings));
            // The user settings storage receives the database file name as its string parameter in
            // addition to the shared database.
            a.RegisterType<LiteDbUserSettingsStorage>().WithParameter(new TypedParameter(typeof(string), settingsPersistenceOptions.DbFileName)).WithParameter(liteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<PortsDataRepository>().WithParameter(liteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<UnsecuredExternalUserDataRepository>().WithParameter(liteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<BetaTestingUserRepository>().WithParameter(liteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<ApplicationVersionDataRepository>().WithParameter(liteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<BadgeTriggerDataRepository>().WithParameter(liteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();

            // Same pattern for the analytics database: its own options with a different file and
            // its own name, used by the three analytics repositories.
            a.Register(_ => _.Resolve<IDatabaseFactory>().CreateShared(analyticsPersistenceOptions)).Named<LiteDB.ILiteDatabase>(Constants.DbName.Analytics).SingleInstance();
            var analyticsLiteDbResolvedParameter = new ResolvedParameter((_, __) => _.ParameterType == typeof(LiteDB.ILiteDatabase), (_, __) => __.ResolveNamed<LiteDB.ILiteDatabase>(Constants.DbName.Analytics));
            a.RegisterType<UserRatingAnalyticsRepository>().WithParameter(analyticsLiteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<VpnSessionAnalyticsRepository>().WithParameter(analyticsLiteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
            a.RegisterType<UserBehaviorAnalyticsRepository>().WithParameter(analyticsLiteDbResolvedParameter).AsImplementedInterfaces().SingleInstance();
        }

        private static string FormatAppVersion(Version? version) => $"{version?.Major}.{version?.Minor}.{version?.Build}.{version?.MinorRevision}";

        /// <summary>
        /// Hashes a constant UTF-8 string with SHA-512 and returns it as Base64: 64 bytes encode to
        /// 88 characters ending in "==". The result is the same on every call and is computed once,
        /// when CertificateProvider is registered.
        /// </summary>
        private static string GetMtlsCertificateSecret()
        {
            using var sha512 = SHA512.Create();
            return Convert.ToBase64String(sha512.ComputeHash(Encoding.UTF8.GetBytes("<mtls-certificate-seed>")));
        }

        /// <summary>
        /// No base address is set, so the updater must request absolute URLs. The handlers passed
        /// are plain, resiliency, logging, exception and DNS-resolving, with the user agent added
        /// afterwards.
        /// </summary>
        private static HttpClient CreateUpdaterHttpClient(IComponentContext context)
        {
            var httpClient = context.Resolve<IHttpClientFactory>().Create(new HttpClientHandler(),
                CreateResiliencyHandler(context),
                new LoggingHandler(),
                new ExceptionHandler(),
                new DnsResolvingHandler(context.Resolve<IHostnameResolverProvider>()));

            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(GetUserAgentHeader());

            return httpClient;
        }

        /// <summary>
        /// The authorization pipeline is the fullest in this module: mTLS, resiliency, DNS
        /// resolving, token renewal, authentication, device-ID headers, logging and exception
        /// handling, passed to the factory in that order.
        /// </summary>
        private static HttpClient CreateAuthorizationHttpClient(IComponentContext context, string baseUrl)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this assignment applies to
            // more than this one client. Several factories below repeat it.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var userAgentHeader = GetUserAgentHeader();
            var hostNameResolverProvider = context.Resolve<IHostnameResolverProvider>();
            var deviceDataProvider = context.Resolve<IDeviceDataProvider>();
            var mTlsHandler = context.Resolve<MTlsHandler>();
            var deviceService = context.Resolve<IDeviceService>();
            var appVersionProvider = context.Resolve<IAppVersionProvider>();
            var httpClient = context.Resolve<IHttpClientFactory>()
                .Create(baseUrl, mTlsHandler, CreateResiliencyHandler(context), new DnsResolvingHandler(hostNameResolverProvider), CreateTokenRenewalHandler(context), CreateAuthenticationHandler(context), new DeviceIdHeaderHandler(deviceDataProvider, deviceService, appVersionProvider), new LoggingHandler(), new ExceptionHandler());
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgentHeader);

            return httpClient;
        }

        /// <summary>
        /// Builds a new ResiliencyHandler on each call, so no two pipelines share a handler
        /// instance. Its constrained-URL provider and ApiOptions are resolved from the calling
        /// context.
        /// </summary>
        private static ResiliencyHandler CreateResiliencyHandler(IComponentContext context)
        {
            var constrainedUrlProvider = context.Resolve<IConstrainedUrlProvider>();
            var apiOptions = context.Resolve<Calvelix.API.Options.ApiOptions>();
            return new ResiliencyHandler(constrainedUrlProvider, apiOptions);
        }

        /// <summary>
        /// A bare client whose timeout equals NetworkOptions.NetworkCheckSinglePingTimeout. A
        /// single ping request that takes longer than that is cancelled by HttpClient.
        /// </summary>
        private static HttpClient CreateNetworkPingerHttpClient(IComponentContext ctx)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var networkOptions = ctx.Resolve<NetworkOptions>();
            
            var httpClient = ctx.Resolve<IHttpClientFactory>().Create(new HttpClientHandler());
            httpClient.Timeout = networkOptions.NetworkCheckSinglePingTimeout;

            return httpClient;
        }

        /// <summary>
        /// Shared builder for CoreClient, AnonymousClient, AnalyticsClient and
        /// BasicClientWithCustomTimeout. Each gets resiliency, token renewal, authentication, DNS
        /// resolving, logging and exception handlers over a handler that may decompress.
        /// </summary>
        private static HttpClient CreateCoreApiHttpClient(IComponentContext context, string baseUrl,TimeSpan? timeout = null)
        {
            var userAgentHeader = GetUserAgentHeader();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var hostNameResolverProvider = context.Resolve<IHostnameResolverProvider>();
            var handler = new HttpClientHandler();
            // Turns on GZip and Deflate decompression only when the platform handler reports
            // support for it; otherwise responses are read as sent.
            if (handler.SupportsAutomaticDecompression is true)
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            var httpClient = context.Resolve<IHttpClientFactory>()
                .Create(baseUrl, handler, CreateResiliencyHandler(context), CreateTokenRenewalHandler(context), CreateAuthenticationHandler(context), new DnsResolvingHandler(hostNameResolverProvider), new LoggingHandler(), new ExceptionHandler());
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgentHeader);

            // Sends "Connection: close" on every request, so each request ends its connection
            // instead of keeping it alive for reuse.
            httpClient.DefaultRequestHeaders.ConnectionClose = true;
            // With no timeout, HttpClient keeps its default of 100 seconds. Only the
            // custom-timeout client passes a value, ApiOptions.DefaultHttpClientTimeoutDelay.
            if (timeout is not null)
            {
                httpClient.Timeout = timeout.Value;
            }
            return httpClient;
        }

        /// <summary>
        /// The token provider, refresher, renewal evaluator and refresh options are resolved from
        /// the context at the moment a pipeline is built, and a new handler is returned for each
        /// pipeline.
        /// </summary>
        private static TokenRenewalHandler CreateTokenRenewalHandler(IComponentContext context)
        {
            var tokenProvider = context.Resolve<Calvelix.API.Providers.ITokenProvider>();
            var tokenRefresher = context.Resolve<ITokenRefresher>();
            var tokenRenewalChecker = context.Resolve<ITokenRenewalEvaluator>();
            var tokenRefreshOptions = context.Resolve<Calvelix.API.Options.RefreshTokenOptions>();

            return new TokenRenewalHandler(tokenProvider, tokenRefresher, tokenRenewalChecker, tokenRefreshOptions);
        }

        /// <summary>
        /// Like the renewal handler, a new AuthenticationHandler is created for each pipeline, from
        /// the resolved token provider and token parser.
        /// </summary>
        private static AuthenticationHandler CreateAuthenticationHandler(IComponentContext context)
        {
            var tokenProvider = context.Resolve<Calvelix.API.Providers.ITokenProvider>();
            var tokenParser = context.Resolve<ITokenParser>();

            return new AuthenticationHandler(tokenProvider, tokenParser);
        }

        /// <summary>
        /// The token-client pipeline has mTLS, resiliency, device-ID headers, DNS resolving,
        /// logging and exception handling. It has no token renewal or authentication handler of its
        /// own.
        /// </summary>
        private static HttpClient CreateCoreTokenHttpClient(IComponentContext context, string baseUrl)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var userAgentHeader = GetUserAgentHeader();
            var hostNameResolverProvider = context.Resolve<IHostnameResolverProvider>();
            var mTlsHandler = context.Resolve<MTlsHandler>();
            var deviceService = context.Resolve<IDeviceService>();
            var deviceDataProvider = context.Resolve<IDeviceDataProvider>();
            var appVersionProvider = context.Resolve<IAppVersionProvider>();
            var httpClient = context.Resolve<IHttpClientFactory>()
                .Create(baseUrl, mTlsHandler, CreateResiliencyHandler(context), new DeviceIdHeaderHandler(deviceDataProvider, deviceService, appVersionProvider), new DnsResolvingHandler(hostNameResolverProvider), new LoggingHandler(), new ExceptionHandler());
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgentHeader);

            return httpClient;
        }

        /// <summary>
        /// A bare client from the factory with no handlers. Its timeout comes from
        /// RestrictedModeOptions.RestrictedModeDomainCheckTimeout, read when the client is first
        /// resolved.
        /// </summary>
        private HttpClient CreateRestrictionModeHttpClient(IComponentContext context)
        {
            var httpClient = context.Resolve<IHttpClientFactory>().Create();
            var options = GetRestrictedModeOptions();
            httpClient.Timeout = options.RestrictedModeDomainCheckTimeout;

            return httpClient;
        }

        /// <summary>
        /// The entry assembly's version is read now and given, as its full string, to the
        /// dimensions cache. A null version passes null.
        /// </summary>
        private static void RegisterAnalytics(ContainerBuilder a)
        {
            var version = Assembly.GetEntryAssembly()?.GetName().Version;
            // The analytics HTTP client is built inside the AnalyticsClient factory with plain,
            // resiliency, DNS-resolving and logging handlers, with no exception handler. Tap adds
            // the user agent before the client is passed on.
            a.Register(_ => new AnalyticsClient(_.Resolve<IHttpClientFactory>().Create(Const.AnalyticsEndpoint, new HttpClientHandler(), CreateResiliencyHandler(_), new DnsResolvingHandler(_.Resolve<IHostnameResolverProvider>()), new LoggingHandler())
                    .Tap(httpClient => httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(GetUserAgentHeader())),
                    _.Resolve<IDimensionsCache>(),
                    _.Resolve<IAnalyticsDataStorage>(),
                    _.Resolve<IDeviceInfoProvider>()))
                .AsImplementedInterfaces()
                .SingleInstance();
            a.RegisterType<AnalyticsController>().AsImplementedInterfaces().SingleInstance();
            // Monitor resolution is read from WPF when the cache is registered. WPF reports it in
            // device-independent units, so a 1920x1080 screen at 150% scaling yields "1280x720".
            a
                .RegisterType<Calvelix.Infrastructure.Analytics.DimensionsCache>()
                .WithParameter("appVersion", version?.ToString())
                .WithParameter("monitorResolution", $"{System.Windows.SystemParameters.PrimaryScreenWidth}x{System.Windows.SystemParameters.PrimaryScreenHeight}")
                .AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// The options provider is per dependency; the LookupClient is built once, on first
        /// resolve, from DnsResolveOptions.
        /// </summary>
        private static void RegisterDnsLookupClient(ContainerBuilder a)
        {
            a.RegisterType<DnsClientOptionsProvider>().AsImplementedInterfaces();
            a.Register(_ =>
                {
                    var dnsResolveOptions = _.Resolve<Calvelix.Infrastructure.Networking.DnsService.Options.DnsResolveOptions>();
                    // Each configured server string is parsed with IPAddress.Parse, so a malformed
                    // entry throws when the lookup client is first resolved. An empty list gives
                    // an empty array.
                    var dnsServers = dnsResolveOptions.DnsServers.Select(IPAddress.Parse).ToArray();

                    // The parsed servers, a true flag and the per-try timeout from
                    // DnsResolveOptions go to the options provider, whose result configures the
                    // LookupClient.
                    return new DnsClient.LookupClient(_.Resolve<IDnsClientOptionsProvider>().GetOptions(dnsServers, true, dnsResolveOptions.DnsResolveTimeoutPerTry));
                })
                .As<DnsClient.ILookupClient>()
                .SingleInstance();
        }

        private static string GetUserAgentHeader()
        {
            var version = typeof(InfrastructureModule).Assembly.GetName().Version;
            var userAgentHeader = $"Calvelix/{version?.Major}.{version?.Minor}.{version?.Build}";

            _logger.Info(userAgentHeader);

            return userAgentHeader;
        }

        /// <summary>
        /// Each getter binds a fresh object from its section on every call; none of them is cached.
        /// </summary>
        private Calvelix.API.Options.RefreshTokenOptions GetRefreshTokenSettings() => Configuration.GetSection("RefreshTokenSettings").Get<Calvelix.API.Options.RefreshTokenOptions>();
        private NotificationCenterOptions GetNotificationCenterOptions() => Configuration.GetSection("NotificationCenterOptions").Get<NotificationCenterOptions>();
        private ConnectionRatingOptions GetConnectionRatingOptions() => Configuration.GetSection("ConnectionRatingOptions").Get<ConnectionRatingOptions>();
        /// <summary>
        /// Combines two top-level format keys with the notification date format, which it gets by
        /// binding the notification center section again.
        /// </summary>
        private TimeFormatOptions GetTimeFormatOptions() => new TimeFormatOptions(Configuration.GetValue<string>("StandardTimeFormat"), Configuration.GetValue<string>("12HourTimeFormat"), GetNotificationCenterOptions().NotificationDateTimeFormat);
        private NotificationDisplayOptions GetNotificationDisplayOptions() =>  Configuration.GetSection("NotificationDisplayOptions").Get<NotificationDisplayOptions>();
        private SubscriptionOptions GetSubscriptionOptions() => Configuration.GetSection("SubscriptionOptions").Get<SubscriptionOptions>();
        private DomainOptions GetDomainOptions() => Configuration.GetSection("DomainOptions").Get<DomainOptions>();
        /// <summary>
        /// Both persistence getters read the same "PersistenceOptions" section and differ only in
        /// what the lambda overrides. Analytics gets its own file path; settings gets the settings
        /// path and a password hash from HashProvider.
        /// </summary>
        private PersistenceOptions GetAnalyticsPersistenceOptions() => Configuration.CreateOptions<PersistenceOptions>("PersistenceOptions", a => a with { DbFileName = DbPaths.AnalyticsDataFullPath });
        private PersistenceOptions GetSettingsPersistenceOptions() => Configuration.CreateOptions<PersistenceOptions>("PersistenceOptions", a => a with { DbFileName = DbPaths.SettingsFullPath, DbPassword = HashProvider.GetHash("<settings-db-password-seed>") });
        private RestrictedModeOptions GetRestrictedModeOptions() => Configuration.GetSection("RestrictedModeOptions").Get<RestrictedModeOptions>();
        /// <summary>
        /// Static, so it goes through the static field rather than the base class's Configuration
        /// property.
        /// </summary>
        private static Calvelix.API.Options.ApiOptions GetApiOptions() => _configuration.CreateOptions<Calvelix.API.Options.ApiOptions>("ApiOptions");


        /// <summary>
        /// Static so that the static GetUserAgentHeader can log through it.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared by RegisterServiceChecker and RegisterHubs to decide between debug and non-debug
        /// registrations.
        /// </summary>
        private static readonly EnvironmentNameProvider _environmentNameProvider = new EnvironmentNameProvider();
    }
}
