using System;
using Autofac;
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
    /// register: one shared instance each, as itself and under its interfaces. Registered before
    /// the other modules, so a module's own registration of a service wins.
    /// </summary>
    public sealed class DomainModule : Module
    {
        private static readonly Type[] SharedServices =
        {
            typeof(SettingsStorage),
            typeof(ConstrainedUrl),
            typeof(AvailableDomainProvider),
            typeof(RestrictedModeState),
            typeof(RestrictionModeManager),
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
            typeof(Calvelix.Common.Updates.Managers.AppUpdateManager),
            typeof(TelleRen.ProtectionStatistics.Managers.ProtectionStatisticsRefreshManager),
            typeof(TelleRen.Scan.Handlers.ManualScanResultNotificationHandler),
            typeof(TelleRen.Scan.DragAndDrop.DragAndDropHandler),
            typeof(TelleRen.Quarantine.Managers.FailedResolveFlowManager),
            typeof(TelleRen.ProtectionStatus.Models.ProtectionStatusModel),
        };

        protected override void Load(ContainerBuilder builder)
        {
            foreach (var type in SharedServices)
            {
                builder.RegisterType(type)
                    .AsSelf()
                    .AsImplementedInterfaces()
                    .SingleInstance();
            }
        }
    }
}
