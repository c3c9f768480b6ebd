using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using Autofac.Core;
using Autofac.Core.Lifetime;
using Caliburn.Micro;
using Calvelix.Application.EventSubscriptions;
using Calvelix.Application.Events.MachineShutdown;
using Calvelix.Application.Messaging.Scheduling;
using Calvelix.Common.DeepLinks.Managers;
using Calvelix.Common.Messages;
using Calvelix.Common.Routing.ViewModels;
using Calvelix.Common.Service;
using Calvelix.Common.Updates.Managers;
using Calvelix.Common.Shutdown.Notifiers;
using Calvelix.Domain;
using Calvelix.Domain.Application;
using Calvelix.Domain.Application.Events;
using Calvelix.Features.PublicBetaTesting.Events;
using Calvelix.Features.PublicBetaTesting.Options;
using Calvelix.Features.Referral.Events;
using Calvelix.Features.Referral.Options;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.Features.Authentication.Managers;
using Calvelix.Utilities;
using Calvelix.Vpn.ServiceRestart.Events;

namespace Calvelix.Application.Initialization;

/// <summary>
/// The app's start once the container is built: hooks the event sources, creates the shared
/// handlers that only listen once they exist and the conductors that own the routers, tells them
/// the app is starting, initializes the services that need it, starts the update check, watches for
/// the VPN and antivirus services' start and connects to them.
/// </summary>
public class AppStart
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly ILifetimeScope _scope;
    private readonly IEventAggregator _eventAggregator;

    public AppStart(ILifetimeScope scope, IEventAggregator eventAggregator)
    {
        _scope = scope;
        _eventAggregator = eventAggregator;
    }

    public async Task Run()
    {
        SubscribeToEvents();
        var startupServices = CreateStartupServices();
        CreateUnsharedHandlers();
        CreateConductors();
        StartEventSchedulers();
        await _eventAggregator.PublishOnCurrentThreadAsync(new AppStarting());
        await Initialize(startupServices.OfType<IInitialization>());
        // The stored settings are replayed once, for the handlers that learn them only from change
        // events (auto-connect, website bypass, the saved protocol).
        await _scope.Resolve<ISettingsStorage>().InvokeInitialChangedEvents();
        // The update check (ApplicationUpdateAvailable, and ApplicationUpdateNeeded once the remind
        // interval has passed) runs on without holding up the shell; its answer comes after the
        // update server's, when the shell and the tray already listen.
        _scope.Resolve<IAppUpdateManager>().Start(_scope.Resolve<AppOptions>().UpdateRemindInterval).Forget();
    }

    /// <summary>
    /// Neither call throws: a failed start is logged and raised as ConnectionStartFailed by the
    /// connector.
    /// </summary>
    public Task StartHubConnections()
    {
        // Both services' notifiers (one registration each) publish BackgroundServiceStarted, on
        // which the start managers connect again.
        foreach (var notifier in _scope.Resolve<IEnumerable<EventLogServiceStartNotifier>>())
        {
            notifier.Start();
        }

        return Task.WhenAll(
            _scope.Resolve<IVpnHubConnector>().StartConnection(),
            _scope.Resolve<IAntivirusHubConnectionManager>().StartConnection());
    }

    /// <summary>
    /// Each SubscribeToEvents adds its handlers again, so this runs once.
    /// </summary>
    private void SubscribeToEvents()
    {
        _scope.Resolve<RestrictedModeStateEvents>().SubscribeToEvents();
        _scope.Resolve<SettingsEvents>().SubscribeToEvents();
        _scope.Resolve<LocationsEvents>().SubscribeToEvents();
        _scope.Resolve<SplitTunnelEvents>().SubscribeToEvents();
        _scope.Resolve<NetworkEvents>().SubscribeToEvents();
        _scope.Resolve<VpnConnectionEvents>().SubscribeToEvents();
        _scope.Resolve<AutoConnectEvents>().SubscribeToEvents();
        _scope.Resolve<SubscriptionEvents>().SubscribeToEvents();
        _scope.Resolve<AutostartEvents>().SubscribeToEvents();
        _scope.Resolve<KillSwitchEvents>().SubscribeToEvents();
        _scope.Resolve<PaymentMethodStatusEvent>().SubscribeToEvents();
        _scope.Resolve<CultureEvents>().SubscribeToEvents();
        _scope.Resolve<WindowStateEvents>().SubscribeToEvents();
        _scope.Resolve<IpRotatorEvents>().SubscribeToEvents();
        _scope.Resolve<AntivirusEvents>().SubscribeToEvents();
        _scope.Resolve<DedicatedIpEvents>().SubscribeToEvents();
        _scope.Resolve<AntivirusReminderEvents>().SubscribeToEvents();
        _scope.Resolve<SystemStatusEvents>().SubscribeToEvents();
        _scope.Resolve<NotificationCenterEvents>().SubscribeToEvents();
        _scope.Resolve<OptimalLocationEvents>().SubscribeToEvents();
        _scope.Resolve<AlternativeIdEvents>().SubscribeToEvents();
        _scope.Resolve<CustomLocationsEvents>().SubscribeToEvents();
        _scope.Resolve<VpnHubConnectionEvents>().SubscribeToEvents();
        _scope.Resolve<SystemEventsObserver>().SubscribeToEvents();
        _scope.Resolve<ExternalShutdownRequestNotifier>().Start();
        AppSingleInstance.OtherInstanceStarted += (_, arguments) =>
            _eventAggregator.PublishOnUIThreadAsync(new OtherAppInstanceDetected { StartupArguments = arguments });
    }

    /// <summary>
    /// Handlers registered without a shared instance are created once here; their subscription
    /// keeps them alive. The enumerable is how the dedicated-IP migration manager, registered only
    /// under its handler interface, is created; the shared handlers it also returns exist already.
    /// </summary>
    private void CreateUnsharedHandlers()
    {
        _scope.Resolve<DeepLinkFromOtherInstanceManager>();
        _scope.Resolve<TokenStorageManager>();
        _scope.Resolve<TokenStorageSynchronizationManager>();
        _scope.Resolve<IEnumerable<IHandle<VpnServiceAvailabilityChanged>>>();
    }

    /// <summary>
    /// Each conductor creates its area's router when it is made, and a router that does not exist
    /// takes no routing, so every registered conductor is made before the first routing.
    /// </summary>
    private void CreateConductors()
    {
        _scope.Resolve<IEnumerable<MainConductorViewModelBase>>();
    }

    /// <summary>
    /// The refreshes on an interval: each scheduler publishes its event every interval.
    /// </summary>
    private void StartEventSchedulers()
    {
        var schedulers = _scope.Resolve<IEventSchedulerFactory>();
        schedulers.StartNew<BetaTestingSyncIntervalPassed>(_scope.Resolve<BetaTestingOptions>().SyncInterval);
        schedulers.StartNew<ReferralSyncIntervalPassed>(_scope.Resolve<ReferralOptions>().ReferralInfoSyncInterval);
    }

    /// <summary>
    /// A handler is subscribed to the aggregator when the container creates it, and most shared
    /// handlers are never asked for by another class, so each one is created here, through a
    /// service it is the container's answer for, so that it is the same instance every later
    /// request gets. Screens and views are left to the screens that open them. A class that is
    /// registered more than once is created once.
    /// </summary>
    private List<object> CreateStartupServices()
    {
        return _scope.ComponentRegistry.Registrations
            .Where(IsStartupService)
            .Select(registration => (registration, service: registration.Services.FirstOrDefault(service => IsAnsweredBy(service, registration))))
            .Where(startupService => startupService.service != null)
            .GroupBy(startupService => startupService.registration.Activator.LimitType)
            .Select(group => _scope.ResolveService(group.Last().service))
            .ToList();
    }

    private bool IsAnsweredBy(Service service, IComponentRegistration registration) =>
        _scope.ComponentRegistry.TryGetRegistration(service, out var answer) && answer.Id == registration.Id;

    private static bool IsStartupService(IComponentRegistration registration)
    {
        var type = registration.Activator.LimitType;
        return registration.Sharing == InstanceSharing.Shared
               && registration.Lifetime is RootScopeLifetime
               && !type.IsGenericTypeDefinition
               && !typeof(IViewAware).IsAssignableFrom(type)
               && !typeof(DependencyObject).IsAssignableFrom(type)
               && (typeof(IInitialization).IsAssignableFrom(type) || IsHandler(type));
    }

    private static bool IsHandler(Type type) =>
        type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>));

    /// <summary>
    /// One failed service is logged and the others still start.
    /// </summary>
    private static async Task Initialize(IEnumerable<IInitialization> services)
    {
        foreach (var service in services)
        {
            try
            {
                await service.Initialize();
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Failed to initialize {service.GetType().FullName}");
            }
        }
    }
}
