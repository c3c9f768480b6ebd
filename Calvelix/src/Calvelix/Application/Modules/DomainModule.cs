using System;
using System.Net.Http;
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.API.Options;
using Calvelix.API.Referral;
using Calvelix.Application.Constants;
using Calvelix.Domain.AlternativeId;
using Calvelix.Utilities;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.UserInfo;
using Calvelix.Domain.Computer;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Domain.Settings.Locations.QuickConnect;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.OverlayOnboarding.Service;
using Calvelix.Routing;
using Calvelix.ToastNotifications;
using Calvelix.Utilities.Windows.WindowsMessaging.Wrappers;
using TelleRen.Setup.Services;

namespace Calvelix.Application.Modules
{
    /// <summary>
    /// The domain's services and the app's shared services that the other modules use and do not
    /// register: one shared instance each, as itself and under its interfaces, and the options and
    /// values some of them take. Registered before the other modules, so a module's own
    /// registration of a service wins.
    /// </summary>
    public sealed class DomainModule : ModuleWithConfiguration
    {
        /// <summary>
        /// The configuration is kept by the base class, and Load reads it through Configuration.
        /// </summary>
        public DomainModule(IConfiguration configuration) : base(configuration)
        {
        }

        /// <summary>
        /// Every type here gets the same registration in Load: itself, its interfaces, and one
        /// shared instance. A type that needs constructor values from configuration or a named
        /// dependency goes in Load instead.
        /// </summary>
        private static readonly Type[] SharedServices =
        {
            typeof(SettingsStorage),
            typeof(ConstrainedUrl),
            typeof(AvailableDomainProvider),
            typeof(RestrictedModeState),
            typeof(RestrictionModeManager),
            typeof(RestrictedModeCheckScheduler),
            typeof(ExperimentService),
            typeof(UserManager),
            typeof(UserInfoProvider),
            typeof(SubscriptionManager),
            typeof(ComputerState),
            typeof(OtherVpnDetector),
            typeof(QuickConnect),
            typeof(AutoConnectManager),
            typeof(AppOsAutoStartManager),
            typeof(IpSplitTunnelingManager),
            typeof(ExitLocationStateObserver),
            typeof(GlobalRouter),
            typeof(ToastNotificationService),
            typeof(CopyToastNotificationService),
            typeof(Calvelix.FeatureFeedback.Notifiers.FeatureToastNotificationService),
            typeof(OverlayOnboardingService),
            typeof(WindowMessageHookRegistryWrapper),
            typeof(AntivirusSetupResultHandler),
            typeof(Calvelix.Domain.Analytics.ConnectionIntentAnalytics),
            typeof(Calvelix.Infrastructure.VPN.ComputerVpnStatusProvider),
            typeof(Calvelix.Domain.Settings.Locations.LocationValidation.LocationValidator),
            typeof(TelleRen.ProtectionStatistics.Managers.ProtectionStatisticsRefreshManager),
            typeof(TelleRen.Scan.Handlers.ManualScanResultNotificationHandler),
            typeof(TelleRen.Scan.DragAndDrop.DragAndDropHandler),
            typeof(TelleRen.Quarantine.Managers.FailedResolveFlowManager),
            typeof(TelleRen.ProtectionStatus.Models.ProtectionStatusModel),
            typeof(Calvelix.Infrastructure.VPN.NetworkInterfaceProvider),
            typeof(SdnFeatureRunner),
            typeof(Calvelix.Infrastructure.AlternativeId.Services.AlternativeIdProductVisitingHistoryService),
            typeof(Calvelix.Application.AppWindowState.AppFocusStateObserver),
            typeof(Calvelix.Payment.PaymentSettings),
            typeof(Calvelix.Payment.PaymentObserver.PaymentNotificationObserver),
            typeof(Calvelix.NotificationCenter.Observers.InAppNotificationsObserver),
            typeof(Calvelix.Domain.Analytics.PauseVpn.PauseVpnPauseDurationAnalytics),
            typeof(Calvelix.Locations.LocationsList),
            typeof(TelleRen.Scan.Models.ScanDataModel),
            typeof(VpnProtocolSettings),
            typeof(TelleRen.NetProtection.Managers.NetProtectionDialogManager),
            typeof(Calvelix.Common.Notifications.HeaderNotifications.HeaderNotificationNotifier),
            typeof(Calvelix.Common.Application.Wrappers.ApplicationWrapper),
            typeof(Calvelix.AntivirusReminder.Observers.AntivirusReminderObserver),
            typeof(Calvelix.Settings.Protocols.ProtocolUiModelFactory),
            typeof(AppSplitTunnelingService),
            typeof(OptimalLocationResolver),
            typeof(Calvelix.Infrastructure.Networking.DnsService.DnsService),
            typeof(Calvelix.NotificationCenter.Filtering.NotificationCenterFeatureFilter),
            // Handlers that only listen: created at start (AppStart), so that they are subscribed.
            typeof(Calvelix.AlternativeID.AlternativeIdResetter),
            typeof(Calvelix.Analytics.CrashReportingConfigurationManager),
            typeof(Calvelix.Anonymous.Authentication.Managers.ExternalLoginRequestManager),
            typeof(Calvelix.Anonymous.Start.Managers.StartupLoginManager),
            typeof(Calvelix.Common.Notifications.CustomNotifications.Managers.GeneralNotificationSettingsAnalyticsManager),
            typeof(Calvelix.Common.Notifications.Testing.Managers.TestNotificationManager),
            typeof(Calvelix.Locations.CustomLocation.Notifiers.CustomLocationNotifier),
            typeof(Calvelix.Locations.LocationsSelection),
            typeof(Calvelix.NotificationCenter.Notifiers.FeaturesStatusChangeNotifier),
            typeof(Calvelix.NotificationCenter.Updates.NotificationCenterInfoChecker),
            typeof(Calvelix.NotificationCenter.Updates.NotificationCenterInitialization),
            typeof(Calvelix.Notifications.AntivirusNotifications.AntivirusNotificationManager),
            typeof(Calvelix.Notifications.HomeNotifications.Notifiers.ExitLocationStateChangeHeaderNotifier),
            typeof(Calvelix.Notifications.HomeNotifications.Notifiers.HeaderNotificationManager),
            typeof(Calvelix.OverlayOnboarding.Notifiers.VpnDashboardOnboardingNotifier),
            typeof(Calvelix.OverlayOnboarding.Orchestrators.VpnDashboardOnboardingOrchestrator),
            typeof(Calvelix.OverlayOnboarding.Service.OnboardingStartupManager),
            typeof(Calvelix.VPN.TrustedNetwork.Managers.TrustedNetworkAnalyticsManager),
            typeof(Calvelix.VPN.UnsecureNetwork.Managers.UnsecureNetworkAnalyticsManager),
            typeof(Calvelix.VPN.UnsecureNetwork.Managers.UnsecureNetworkNotificationManager),
            typeof(Calvelix.VPN.VpnSessionStatistics.Managers.SessionStatisticsManagerNewFramework),
            typeof(Calvelix.Vpn.VpnSessionStatistics.Managers.IncompleteVpnStatisticsManagerNewFramework),
            typeof(Calvelix.Vpn.Connection.Managers.VpnConnectionAnalyticsManager),
            typeof(Calvelix.Domain.Analytics.PauseVpn.PauseVpnConnectionDurationAnalytics),
            typeof(Calvelix.Domain.Analytics.PauseVpn.PauseVpnResumingDurationAnalytics),
            typeof(Calvelix.Infrastructure.Features.RestrictedMode.Managers.RestrictedModeSynchronizationManager),
            typeof(TelleRen.Common.Managers.FeaturePauseAnalyticsManager),
            typeof(TelleRen.Common.Managers.MainScreenAnalyticsManager),
            typeof(TelleRen.ExternalDevices.Managers.ExternalDeviceAnalyticsManager),
            typeof(TelleRen.Feedback.Notifiers.AntivirusFeedbackNotifier),
            typeof(TelleRen.NetProtection.Notifiers.NetProtectionNotificationManager),
            typeof(TelleRen.ProtectionStatus.Managers.ProtectionStatusNotificationManager),
            typeof(TelleRen.Quarantine.Onboarding.AutoDeleteOnboardingOrchestrator),
            typeof(TelleRen.Restart.Managers.AntivirusServiceStatusNotificationManager),
            typeof(TelleRen.Scan.Managers.ExternalDeviceScanNotificationManager),
            typeof(TelleRen.Scan.Notifiers.ManualScanNotificationsManager),
            typeof(TelleRen.Setup.Managers.AntivirusSetupFlowManager),
            typeof(TelleRen.Setup.Managers.OtherAntivirusLeftoversNotifier),
            typeof(TelleRen.Setup.Managers.UpdateSetupManager),
            typeof(TelleRen.WebcamProtection.Managers.WebcamProtectionNotificationManager),
            // The antivirus notifiers that show through IAntivirusNotificationManager (AntivirusNotificationManager
            // above) and the scheduled-scan rules AntivirusNotifier takes, the handlers of the pause-ending and
            // scheduled-scan messages, and the rotating-IP header notifier.
            typeof(Calvelix.Dialogs.ScheduledScanNotificationManager),
            typeof(Calvelix.Notifications.AntivirusNotifications.AntivirusNotifier),
            typeof(Calvelix.Notifications.HomeNotifications.Notifiers.RotatingIpHeaderNotifier),
            typeof(TelleRen.NetProtection.Managers.NetProtectionOnboardingManager),
            typeof(TelleRen.NetProtection.Notifiers.NetProtectionNotifier),
            typeof(TelleRen.RealtimeProtection.Notifier.RealtimeProtectionNotifier),
            typeof(TelleRen.RealtimeProtection.Notifier.RealtimeProtectionNotificationManager),
            typeof(TelleRen.Scan.ScheduledScanMigrationNotifier),
            typeof(TelleRen.Scheduler.Notifiers.ScheduledScanNotificationManager),
            // The sidebar's badges: the triggers and the manager that publishes their state.
            typeof(Calvelix.Common.Badge.BadgeStatusManager),
            typeof(Calvelix.AlternativeID.Common.Badge.Triggers.AlternativeIdOpenedBadgeTrigger),
            typeof(TelleRen.Quarantine.BadgeTriggers.AntivirusUnavailableWithRemainingThreatsBadgeTrigger),
            typeof(TelleRen.Setup.Badge.Triggers.AcsNotSupportedBadgeTrigger),
            typeof(TelleRen.Setup.Badge.Triggers.AntivirusAvailableOnArm64BadgeTrigger),
            typeof(TelleRen.Setup.Badge.Triggers.NewAntivirusUserBadgeTrigger),
            typeof(TelleRen.Common.BadgeTriggers.MessagePendingBadgeTrigger),
            typeof(TelleRen.Quarantine.BadgeTriggers.AutoDeleteOnboardingBadgeTrigger),
        };

        /// <summary>
        /// The list is registered first, then the services that need configured parameters, then
        /// the options bindings.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // Each type is registered once, so a type listed twice would get two registrations,
            // each with its own instance, and resolving it would return only the later one. List
            // each type once.
            foreach (var type in SharedServices)
            {
                // One registration covers the concrete type and all its interfaces, so resolving
                // by class or by any interface gives the same single instance.
                builder.RegisterType(type)
                    .AsSelf()
                    .AsImplementedInterfaces()
                    .SingleInstance();
            }

            // Registered outside the list because it needs the parameter below. The parameter is
            // matched by its constructor parameter name, so renaming "partialChangeLogUrl" in the
            // constructor leaves it unmatched. The URL is read once, while the container is being
            // built. A missing "ChangeLogUrl" key passes null.
            builder.RegisterType<Calvelix.Common.Updates.Managers.AppUpdateManager>()
                .WithParameter("partialChangeLogUrl", Configuration["ChangeLogUrl"])
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();
            // The HttpClient parameter is matched by type, not by name. The named client is
            // resolved each time this component is built, so resolving fails unless something
            // registers an HttpClient under HttpClientNames.CoreClientWithToken. The client is
            // exposed only as IReferralApiClient, not as itself.
            builder.RegisterType<ReferralApiClient>()
                .WithParameter((p, _) => p.ParameterType == typeof(HttpClient), (_, c) => c.ResolveNamed<HttpClient>(HttpClientNames.CoreClientWithToken))
                .As<IReferralApiClient>()
                .SingleInstance();
            // The interval is read once, while the container is being built, and a missing key
            // gives TimeSpan.Zero. A value of "00:05:00" gives five minutes. Only the concrete
            // type is registered, so consumers must ask for VpnOnAnalytics itself.
            builder.RegisterType<VpnOnAnalytics>()
                .WithParameter("timerInterval", Configuration.GetValue<TimeSpan>(Calvelix.Constants.CalvelixOptions.Options.VpnOnAnalyticsInterval))
                .AsSelf()
                .SingleInstance();
            // The section name comes from the options class's own constant, so changing that
            // constant moves the section that is read.
            builder.RegisterOptions<WireguardApiOptions>(Configuration, WireguardApiOptions.ConfigurationSection);
            // The section name comes from the class name, so this binds the "AlternativeIdOptions"
            // section. Renaming the class changes which section is read.
            builder.RegisterOptions<AlternativeIdOptions>(Configuration, nameof(AlternativeIdOptions));
            // Bound from the section named by NetProtectionOptions.SectionName.
            builder.RegisterOptions<Calvelix.Domain.Application.NetProtectionOptions>(Configuration, Calvelix.Domain.Application.NetProtectionOptions.SectionName);
        }
    }
}
