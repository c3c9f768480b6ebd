/*
 * Registers the desktop application's services, options, event objects, analytics and feature
 * components with an Autofac ContainerBuilder. Autofac calls Load once when the module is added to
 * the builder. Load calls the base registrations first, then its own, and hands groups of related
 * registrations to private helpers. Option objects registered as instances are read from
 * IConfiguration during Load, so a change to configuration after the container is built does not
 * reach them. A private EnvironmentNameProvider decides at load time between debug and release
 * choices: the settings folder, the admin-rights implementation, the diagnostics tool path and the
 * sign-up address. Most types are registered as single instances; those that are not get a new
 * object on every resolve.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Analytics;
using TelleRen.Analytics;
using TelleRen.Analytics.Managers;
using TelleRen.NetProtection.Analytics;
using TelleRen.Setup.Managers;
using TelleRen.Setup.Options;
using TelleRen.ProtectionStatistics.Options;
using TelleRen.ThreatReporting;
using Calvelix.Application.AdminRightsPrompt;
using Calvelix.Application.Concurrency;
using Calvelix.Application.EventSubscriptions;
using Calvelix.Application.Events.MachineShutdown;
using Calvelix.Application.Initialization;
using Calvelix.Application.Languages;
using Calvelix.Application.Processes;
using Calvelix.Application.Processes.Strategies;
using Calvelix.Application.ServerIncident;
using Calvelix.Application.Utilities;
using Calvelix.Common.Analytics.Registration;
using Calvelix.Common.Browsing.Registration;
using Calvelix.Common.DeepLinks.Registration;
using Calvelix.Common.FeatureStatusDiagnostics.Registration;
using Calvelix.Common.Logging.Providers;
using Calvelix.Common.Notifications.CustomNotifications.Registration;
using Calvelix.Common.Notifications.Dialogs.Registration;
using Calvelix.Common.ProcessMessaging.Registration;
using Calvelix.Common.Routing.Registration;
using Calvelix.Common.Shutdown.Registration;
using Calvelix.Domain.Application;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Resiliency.Options;
using Calvelix.Dialogs.BackgroundServices;
using Calvelix.Dialogs.Locations;
using Calvelix.Dialogs.Options;
using Calvelix.Dialogs.Success;
using Calvelix.FeatureFeedback.Options;
using Calvelix.FeatureFeedback.Providers;
using Calvelix.FeatureFeedback.Rules;
using Calvelix.Features.PublicBetaTesting.Registration;
using Calvelix.Features.WebContentBlocker.Registration;
using Calvelix.Features.Diagnostics.Dialogs;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Managers.Vpn;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Rules;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Alert;
using Calvelix.Features.DynamicOnboarding.Services.Alert.UsabilityFixes;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId.UsabilityFixes;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus.UsabilityFixes;
using Calvelix.Features.DynamicOnboarding.Services.Search;
using Calvelix.Features.DynamicOnboarding.Services.Search.UsabilityFixes;
using Calvelix.Features.DynamicOnboarding.Services.Vpn;
using Calvelix.Features.DynamicOnboarding.Services.Vpn.UsabilityFixes;
using Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus;
using Calvelix.Infrastructure.ApplicationCommunication.Clients;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.ApplicationCommunication.Options;
using Calvelix.Infrastructure.CustomLocation.Options;
using Calvelix.Notifications.HomeNotifications.Notifiers;
using Calvelix.Payment;
using Calvelix.Settings.DesignSystem.Options;
using Calvelix.Vpn.AutoRecovery.Registration;
using Calvelix.Vpn.ExternalUserData.Registration;
using Calvelix.Anonymous.Authentication.Managers;
using Calvelix.Anonymous.Authentication.Options;
using Calvelix.Anonymous.Authentication.Services;
using Calvelix.Utilities.Timing;
using Calvelix.VPN.AutoConnect.Registration;
using MediatR.Extensions.Autofac.DependencyInjection;
using MediatR.Extensions.Autofac.DependencyInjection.Builder;
using Calvelix.VPN.Bypasser.Services;
using Calvelix.VPN.Ports.Managers;
using Calvelix.Feedback;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Registration;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Registration;

namespace Calvelix.Application.Modules
{
    /// <summary>
    /// Marks the class's string literals, such as configuration keys, folder names and addresses,
    /// as not meant for translation.
    /// </summary>
    [Localizable(false)]
    public class ApplicationModule : ModuleBase
    {
        /// <summary>
        /// Source for the instance options read in the helpers below; each read happens once, while
        /// Load runs.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Created directly rather than resolved, because the debug/release checks have to run
        /// while registrations are still being made and no container exists yet. It is a different
        /// object from the EnvironmentNameProvider that the container builds later.
        /// </summary>
        private readonly EnvironmentNameProvider _environmentNameProvider;

        public ApplicationModule(IConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
            _environmentNameProvider = new EnvironmentNameProvider();
        }

        /// <summary>
        /// The order only matters where the same service is registered twice, because Autofac then
        /// resolves a single dependency to the last registration. Every helper method below is
        /// called from here.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // Runs the base module's registrations before this module's registrations.
            base.Load(builder);

            // Get<T> on a section that does not exist yields null, so a missing
            // RestrictedModeOptions or DedicatedIpOptions section shows up here rather than at
            // first use.
            builder.RegisterInstance(RetrieveRestrictedModeOptions())
                .SingleInstance();
            builder.RegisterInstance(RetrieveDedicatedIpOptions())
                .SingleInstance();
            builder.RegisterType<AppStart>()
                .SingleInstance();
            RegisterAppSettings(builder);
            // Registered without SingleInstance, so each consumer gets its own timer adapter.
            builder.RegisterType<DispatcherTimerAdapter>()
                .AsImplementedInterfaces();
            builder.RegisterType<CultureController>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<WindowsPreferredLanguagesProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<AppService>()
                .As<IAppService>()
                .SingleInstance();
            builder.RegisterType<UserInterfaceThreadExecutor>()
                .As<IUserInterfaceThreadExecutor>()
                .SingleInstance();
            builder.RegisterType<FileDialogManager>()
                .As<IFileDialogManager>()
                .SingleInstance();
            builder.RegisterType<DirectoryManager>()
                .As<IDirectoryManager>()
                .SingleInstance();
            builder.RegisterType<ServerIncidentInfoProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<VpnService>()
                .AsSelf()
                .SingleInstance();
            // Registers the allowed-dialog list and the onboarding dialog rule; see
            // CreateWindowManagerRules.
            CreateWindowManagerRules(builder);
            builder.RegisterOptions<VpnHubConnectorOptions>(Configuration, "VpnHubConnectorOptions");
            // A factory lambda is used because the hub connection must be resolved by the name
            // InfrastructureModule registers it under. Plain type registration would resolve the
            // unnamed IServiceHubConnection.
            builder.Register(a => new VpnHubConnector(
                    a.ResolveNamed<Communication.Internal.Client.SignalR.Connections.IServiceHubConnection>(nameof(Communication.Internal.Client.SignalR.Connections.IServiceHubConnection)),
                    a.Resolve<IWindowsServiceProvider>(),
                    a.Resolve<VpnHubConnectorOptions>()))
                .As<IVpnHubConnector>()
                .SingleInstance();
            // These event types are registered as themselves and as single instances. Every
            // component that depends on one of them therefore receives the same object, which lets
            // publishers and subscribers meet on it.
            builder.RegisterType<RestrictedModeStateEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<SettingsEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<LocationsEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<SplitTunnelEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<NetworkEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<VpnConnectionEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<AutoConnectEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<SubscriptionEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<AutostartEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<KillSwitchEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<PaymentMethodStatusEvent>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<CultureEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<WindowStateEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<IpRotatorEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<AntivirusEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<DedicatedIpEvents>()
                .AsSelf()
                .SingleInstance();
            // One shared instance answers both requests for the concrete type and requests for any
            // interface it implements.
            builder.RegisterType<ApplicationProcess>()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<DiagnosticsToolStarter>()
                .AsSelf()
                .SingleInstance();
            // IApplicationShutdown and ApplicationShutdown resolve to the same single object.
            builder.RegisterType<ApplicationShutdown>()
                .AsSelf()
                .As<IApplicationShutdown>()
                .SingleInstance();
            builder.RegisterType<ApplicationRestart>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<AntivirusReminderEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<SystemStatusEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<VpnConnectionErrorNotifier>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<OtherVpnDetectionNotifier>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<OtherVpnDetectionAnalytics>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<SystemEventsObserver>()
                .AsSelf()
                .SingleInstance();
            // Fully qualified because the System namespace is also imported, and a bare
            // IServiceProvider would be ambiguous. No SingleInstance, so each resolve creates a
            // new ServiceProvider.
            builder.RegisterType<ServiceProvider>()
                .As<Calvelix.Utilities.Registration.IServiceProvider>();
            builder.RegisterType<AntivirusAnalytics>()
                .As<IAntivirusAnalytics>()
                .SingleInstance();
            // Registered per dependency: each consumer of its interfaces gets a fresh
            // NetProtectionAnalytics.
            builder.RegisterType<NetProtectionAnalytics>()
                .AsImplementedInterfaces();
            // With no As or AsSelf call, Autofac exposes these types only as themselves, not
            // through their interfaces.
            builder.RegisterType<AntivirusSetupAnalyticsManager>()
                .SingleInstance();
            builder.RegisterType<AntivirusRepairRequiredNotificationManager>()
                .SingleInstance();
            builder.RegisterType<AntivirusConnectionAnalyticsManager>()
                .SingleInstance();
            builder.RegisterType<ThreatDetailsAnalytics>()
                .SingleInstance();
            builder.RegisterType<WebcamProtectionAnalytics>()
                .AsSelf()
                .As<IWebcamProtectionAnalytics>()
                .SingleInstance();
            builder.RegisterType<UnremovableThreatAnalytics>()
                .AsSelf()
                .SingleInstance();
            // The instance is read from the AntivirusAnalyticsOptions section once, while Load
            // runs.
            builder.RegisterInstance(BuildAnalyticsOptions())
                .SingleInstance();
            builder.RegisterOptions<MachineShutdownOptions>(_configuration, "MachineShutdownOptions");
            // Registered without a shared instance, so the RealtimeProtectionsStatisticsOptions
            // section is read again each time a consumer is created.
            builder.Register(_ => CreateRealtimeProtectionsStatisticsOptions());
            builder.RegisterType<ScanResultReporter>()
                .AsImplementedInterfaces()
                .SingleInstance();
            // Exposed both through its interfaces and as itself. Code that needs the concrete type
            // shares the single instance with code that asks for an interface.
            builder.RegisterType<LastRealtimeScanResultReporter>()
                .AsImplementedInterfaces()
                .AsSelf()
                .SingleInstance();
            builder.RegisterInstance(BuildScanResultReportingOptions())
                .SingleInstance();

            builder.RegisterType<RealtimeProtectionOnAnalytics>()
                .SingleInstance();
            // Autofac matches WithParameter by constructor parameter name. The "silenceWindow"
            // value feeds feedbackCheckInterval, and a missing key gives TimeSpan.Zero.
            builder
                .RegisterType<FeedbackManager>()
                .WithParameter("feedbackCheckInterval", Configuration.GetValue<TimeSpan>("silenceWindow"))
                .SingleInstance();
            // The type is fully qualified. FeedbackElapsedUpdateInterval feeds the constructor's
            // elapsedUpdateInterval, defaulting to TimeSpan.Zero when the key is absent.
            builder
                .RegisterType<Calvelix.Domain.Feedback.Feedback>()
                .WithParameter("elapsedUpdateInterval", Configuration.GetValue<TimeSpan>("FeedbackElapsedUpdateInterval"))
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();
            // Chooses the admin-rights implementation by build type.
            RegisterAdminRightsPrompt(builder);
            builder.RegisterInstance(BuildOtherAntivirusLeftoversRemainderOptions())
                .SingleInstance();
            // The TypedParameter fills any constructor parameter of type Uri. GetSignUpUri runs
            // here, during Load, so the command line is checked once and the resulting address is
            // fixed for the lifetime of the single instance.
            builder.RegisterType<OrderPageEvents>()
                .WithParameter(new TypedParameter(typeof(Uri), GetSignUpUri()))
                .SingleInstance();
            builder.RegisterType<NavigationAnalytics>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<DynamicMultiHopAnalytics>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<UnexpectedDisconnectAnalytics>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<LogoutAnalytics>()
                .AsSelf()
                .SingleInstance();
            // No SingleInstance, so each resolve builds a new FeatureRatingAnalytics.
            builder.RegisterType<FeatureRatingAnalytics>()
                .AsImplementedInterfaces();
            builder.RegisterType<VpnMessageBridgeClient>()
                .As<IVpnMessageBridgeClient>()
                .SingleInstance();
            builder.RegisterType<NotificationCenterEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<OptimalLocationEvents>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<AlternativeIdEvents>()
                .AsSelf()
                .SingleInstance();
            // Registered per dependency through all its interfaces.
            builder.RegisterType<ProcessStarter>()
                .AsImplementedInterfaces();
            // The container's own EnvironmentNameProvider for consumers. The
            // _environmentNameProvider field is not used to satisfy it.
            builder.RegisterType<EnvironmentNameProvider>()
                .As<IEnvironmentNameProvider>()
                .SingleInstance();
            builder.RegisterType<BypasserDataService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<PortsDataManager>()
                .AsSelf()
                .SingleInstance();
            // A new LoggerProvider is created for each consumer.
            builder.RegisterType<LoggerProvider>()
                .AsImplementedInterfaces();
            builder.RegisterType<CustomLocationsEvents>()
                .AsSelf()
                .SingleInstance();

            // App Center is registered here and again further down with the same arguments. Sentry
            // keeps its data under %LocalAppData%\Calvelix\CalvelixOneSdkDataLocation.
            builder
                .RegisterAppAnalytics()
                .RegisterAppCenter(_configuration, EnvironmentWrapper.IsArm64)
                .RegisterSentry(_configuration, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Calvelix\CalvelixOneSdkDataLocation"));

            // The DiagnosticsOptions object that the helper returns is not used here.
            RegisterDiagnosticOptions(builder, _configuration);
            // Arm64Options flags depend only on the processor architecture; see
            // RegisterArm64Options.
            RegisterArm64Options(builder, _configuration);
            RegisterFeatureFeedback(builder);
            RegisterBruteForceProtection(builder);
            // The CompanyChannelOptions section is bound once and shared as a single instance.
            builder
                .RegisterInstance(RetrieveCustomLocationOptions())
                .SingleInstance();
            builder.RegisterOptions<DesignSystemOptions>(_configuration, "DesignSystemOptions");

            builder.RegisterAppCenter(_configuration, EnvironmentWrapper.IsArm64);
            builder.RegisterConnectionAutoRecovery(Configuration);
            builder.RegisterShutdown();
            builder.RegisterAnalytics();
            builder.RegisterDialogComponents();
            builder.RegisterCustomNotifications();
            // Which onboarding screen services get registered depends on a flag read from
            // configuration at this point.
            RegisterDynamicOnboarding(builder);
            builder.RegisterExternalUserData(Configuration);
            builder.RegisterAutoConnect();
            builder.RegisterBrowsing(Configuration);
            builder.RegisterPublicBetaTesting(Configuration);
            builder.RegisterWebContentBlocker(Configuration);
            builder.RegisterFeatureStatusDiagnostics(Configuration);
            builder.RegisterDeepLinks(Configuration);
            builder.RegisterRouting();
            builder.RegisterProcessMessages();

            // Scans the assembly that contains this module for MediatR handlers. It registers them
            // as transient and includes open generic handler types.
            builder.RegisterMediatR(MediatRConfigurationBuilder
                .Create(typeof(ApplicationModule).Assembly)
                .WithRegistrationScope(RegistrationScope.Transient)
                .WithAllOpenGenericHandlerTypesRegistered()
                .Build());
        }

        /// <summary>
        /// Static because the list of allowed dialogs is a fixed set of types and needs no
        /// configuration.
        /// </summary>
        private static void CreateWindowManagerRules(ContainerBuilder builder)
        {
            // The options instance is resolved as itself. DynamicOnboardingDialogRule can receive
            // it through its constructor.
            builder.RegisterInstance(CreateDynamicOnboardingDialogRuleOptions())
                .AsSelf()
                .SingleInstance();
            // No SingleInstance, so each resolve of the rule's interfaces builds a new rule.
            builder.RegisterType<DynamicOnboardingDialogRule>()
                .AsImplementedInterfaces();
        }

        /// <summary>
        /// The choice is made once at load. A debug build registers FakeAdminRights, any other
        /// build registers AdminRights, and both are created anew on each resolve.
        /// </summary>
        private void RegisterAdminRightsPrompt(ContainerBuilder builder)
        {
            if (_environmentNameProvider.IsDebug)
            {
                builder.RegisterType<FakeAdminRights>()
                    .As<IAdminRights>();
            }
            else
            {
                builder.RegisterType<AdminRights>()
                    .As<IAdminRights>();
            }
        }

        /// <summary>
        /// Builds the single AppSettings instance from three folder paths.
        /// </summary>
        private void RegisterAppSettings(ContainerBuilder builder)
        {
            // Built from SpecialFolder.ApplicationData, and used as the second AppSettings path in
            // both builds.
            var localApplicationData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Calvelix");
            // Both builds share the same first two paths. Only the settings folder differs. Debug
            // reads Settings next to the binaries, with "Calvelix" in the base directory replaced
            // by "CalvelixDevelopment". For example, C:\src\Calvelix\bin\ becomes
            // C:\src\CalvelixDevelopment\bin\Settings. Release reads <special
            // folder>\Calvelix\Settings.
            builder.RegisterInstance(_environmentNameProvider.IsDebug
                    ? new AppSettings(Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), @"Calvelix"),
                        localApplicationData,
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(@"Calvelix", @"CalvelixDevelopment"), @"Settings"))
                    : new AppSettings(Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), @"Calvelix"),
                        localApplicationData,
                        Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), @"Calvelix\Settings")))
                .SingleInstance();
        }

        /// <summary>
        /// Returns null if the ScanResultReportingOptions section is missing; it is called once
        /// from Load.
        /// </summary>
        private ScanResultReportingOptions BuildScanResultReportingOptions()
        {
            return _configuration.GetSection("ScanResultReportingOptions").Get<ScanResultReportingOptions>();
        }

        /// <summary>
        /// For example, a configured value of 90 minutes becomes
        /// TimeSpan.FromMinutes(90).TotalHours, which is 1.5.
        /// </summary>
        private OtherAntivirusLeftoversRemainderOptions BuildOtherAntivirusLeftoversRemainderOptions()
        {
            // The reminder interval is read in minutes as a double and handed over in hours. If the
            // key is missing, GetValue returns 0.
            return new OtherAntivirusLeftoversRemainderOptions(TimeSpan.FromMinutes(Configuration
                .GetValue<double>("OtherAntivirusLeftoversRemainderOptions:ReminderIntervalInMinutes")).TotalHours);
        }

        /// <summary>
        /// Called from the factory lambda in Load each time StatisticsOptions is resolved, so every
        /// call binds a new object from the current configuration.
        /// </summary>
        private StatisticsOptions CreateRealtimeProtectionsStatisticsOptions()
        {
            return _configuration.GetSection("RealtimeProtectionsStatisticsOptions").Get<StatisticsOptions>();
        }

        /// <summary>
        /// Static because the result depends only on the architecture, not on instance state.
        /// </summary>
        private static void RegisterArm64Options(ContainerBuilder builder, IConfiguration configuration)
        {
            // Read once, so both flags below are set from the same answer.
            bool isArm64Architecture = EnvironmentWrapper.IsArm64;
            // The lambda ignores the options it receives and returns a new object. On ARM64 it
            // yields IsIpRotatorEnabled = false and IsMultiHopEnabled = false; on any other
            // architecture both are true. Any other Arm64Options members keep their default values
            // in the returned object.
            builder.RegisterOptions<Arm64Options>(configuration, "Arm64Options", options => new Arm64Options
            {
                IsIpRotatorEnabled = !isArm64Architecture,
                IsMultiHopEnabled = !isArm64Architecture
            });
        }

        /// <summary>
        /// Registers the dynamic onboarding options and services. One of two sets of screen
        /// services is picked based on a configuration flag, and the shared services are then
        /// registered regardless of that pick.
        /// </summary>
        private void RegisterDynamicOnboarding(ContainerBuilder builder)
        {
            // RegisterOptions returns the bound DynamicOnboardingOptions, so the flag can be
            // checked while registrations are still being made. Changing it later does not switch
            // the services that were registered.
            var preconditionsOptions = builder
                .RegisterOptions<DynamicOnboardingOptions>(Configuration);
            builder.RegisterOptions<AlertOnboardingOptions>(Configuration);
            builder.RegisterOptions<AntivirusOnboardingOptions>(Configuration);
            builder.RegisterOptions<VpnOnboardingOptions>(Configuration);
            builder.RegisterOptions<AlternativeIdOnboardingOptions>(Configuration);

            // Each branch registers eight types under their implemented interfaces. The matching
            // interfaces therefore resolve either to the usability-fixes variants or to the plain
            // variants, never a mix of the two.
            if (preconditionsOptions.AreUsabilityImprovementsEnabled)
            {
                builder.RegisterType<OnboardingUsabilityFixesScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<VpnOnboardingUsabilityFixesScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<VpnOnboardingUsabilityFixesService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AntivirusOnboardingUsabilityFixesService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AntivirusOnboardingUsabilityFixesScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<SearchOnboardingUsabilityFixesScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AlertOnboardingUsabilityFixesScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AlternativeIdOnboardingUsabilityFixesScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
            }
            else
            {
                builder.RegisterType<OnboardingScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<VpnOnboardingScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<VpnOnboardingService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AntivirusOnboardingService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AntivirusOnboardingScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<SearchOnboardingScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AlternativeIdOnboardingScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
                builder.RegisterType<AlertOnboardingScreenService>()
                    .AsImplementedInterfaces()
                    .SingleInstance();
            }

            // Registered in both cases, alongside whichever screen services were chosen above.
            builder.RegisterType<DynamicOnboardingStateManager>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<DynamicOnboardingService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<DynamicOnboardingSurveyService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<AlternativeIdOnboardingService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<AlertOnboardingService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<SearchOnboardingService>()
                .AsImplementedInterfaces()
                .SingleInstance();
            // Registered after the services in the same method. Autofac resolves lazily, so
            // SearchOnboardingService can still receive these options.
            builder.RegisterOptions<SearchOnboardingOptions>(Configuration);
            builder.RegisterType<VpnOnboardingPreconditionManager>()
                .AsSelf()
                .SingleInstance();
            builder.RegisterType<VpnDynamicOnboardingNotificationManager>()
                .AsSelf()
                .SingleInstance();
        }

        /// <summary>
        /// Registers the feature feedback rule provider, its options and the per-feature interval
        /// rule.
        /// </summary>
        private void RegisterFeatureFeedback(ContainerBuilder builder)
        {
            builder.RegisterType<FeatureFeedbackRuleProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterOptions<FeatureFeedbackOptions>(Configuration);
            // Registered as itself only and not shared: each resolve creates a new
            // IntervalPerFeatureRule.
            builder.RegisterType<IntervalPerFeatureRule>();
        }

        /// <summary>
        /// Registers the login brute-force protection options, timer, service and manager.
        /// </summary>
        private void RegisterBruteForceProtection(ContainerBuilder builder)
        {
            builder.RegisterOptions<BruteForceProtectionOptions>(Configuration);
            // A single CountdownTimer is shared by every consumer of its interfaces, including the
            // brute-force protection service.
            builder.RegisterType<CountdownTimer>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<LoginBruteForceProtectionService>()
                .As<ILoginBruteForceProtectionService>()
                .SingleInstance();
            // The manager is resolved by its concrete type and shares one instance across the app.
            builder.RegisterType<LoginBruteForceProtectionManager>()
                .AsSelf()
                .SingleInstance();
        }

        /// <summary>
        /// Sets the diagnostics tool path, which points at MSInfo.exe in the application's base
        /// directory. The configured DiagnosticsOptions are registered and also returned.
        /// </summary>
        private DiagnosticsOptions RegisterDiagnosticOptions(ContainerBuilder builder, IConfiguration configuration)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"MSInfo.exe");
            if (_environmentNameProvider.IsDebug)
            {
                // Replace changes nothing when the base directory does not contain the first
                // segment, so a debug build outside that folder layout keeps the original path.
                path = path.Replace("LocalProductionJSs", "JavaScriptStandaloneRC2");
            }
            // The with expression copies the bound record and replaces only ToolPath, so every
            // other value from the DiagnosticsOptions section is kept.
            return builder.RegisterOptions
                <DiagnosticsOptions>(configuration, "DiagnosticsOptions",
                options => options with
                {
                    ToolPath = path
                });
        }

        /// <summary>
        /// Binds AntivirusAnalyticsOptions once for the instance registered in Load.
        /// </summary>
        private AntivirusAnalyticsOptions BuildAnalyticsOptions()
        {
            return _configuration.GetSection("AntivirusAnalyticsOptions").Get<AntivirusAnalyticsOptions>();
        }

        /// <summary>
        /// These three helpers bind one configuration section each. Every one returns null if its
        /// section is missing.
        /// </summary>
        private RestrictedModeOptions RetrieveRestrictedModeOptions()
        {
            return _configuration.GetSection("RestrictedModeOptions").Get<RestrictedModeOptions>();
        }

        private DedicatedIpOptions RetrieveDedicatedIpOptions()
        {
            return _configuration.GetSection("DedicatedIpOptions").Get<DedicatedIpOptions>();
        }

        private CompanyChannelOptions RetrieveCustomLocationOptions()
        {
            return _configuration.GetSection("CompanyChannelOptions").Get<CompanyChannelOptions>();
        }

        /// <summary>
        /// Chooses the sign-up address for OrderPageEvents. A "-r" argument wins over the build
        /// type. Without it, a debug build gets the same address as "-r", and any other build gets
        /// the portal address.
        /// </summary>
        private Uri GetSignUpUri()
        {
            // Contains on the argument array compares whole elements, case-sensitively. With
            // arguments ["app.exe", "-r"], the first address is chosen. With ["app.exe", "-run"]
            // in a release build, the portal address is chosen.
            return new Uri(Environment.GetCommandLineArgs().Contains(@"-r") 
                ? @"https://accounts.example/register" 
                : _environmentNameProvider.IsDebug 
                    ? @"https://accounts.example/register"
                    : @"https://portal.example");
        }

        /// <summary>
        /// Static factory for the dialog rule options that CreateWindowManagerRules registers.
        /// </summary>
        private static DynamicOnboardingDialogRuleOptions CreateDynamicOnboardingDialogRuleOptions()
        {
            // Exactly five dialog view-model types are allowed. A new dialog has to be added to
            // this list to be included in AllowedDialogs.
            var list = new List<Type>
            {
                typeof(ManageProtectionsDialogViewModel),
                typeof(SendDiagnosticsDialogViewModel),
                typeof(BackgroundServiceRunningViewModel),
                typeof(LocationSwitchWarningDialogViewModel),
                typeof(SuccessDialogViewModel),
            };
            // Each call builds a new options object with its own list; the object is registered
            // once as a single instance.
            return new DynamicOnboardingDialogRuleOptions
            {
                AllowedDialogs = list
            };
        }
    }
}
