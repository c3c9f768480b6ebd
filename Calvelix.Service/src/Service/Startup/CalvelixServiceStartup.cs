/*
 * Hosted service that boots the VPN service. On start it starts the named pipe authenticator and
 * resolves the event-driven managers and observers from the Autofac root scope. It then publishes
 * VpnServiceStarted without waiting for the handlers. On stop it sends a command to clean up the
 * web content blocker. StartAsync must run before StopAsync, because it stores the mediator that
 * StopAsync uses.
 */
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NLog;
using Calvelix.ServiceContracts;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Messaging;
using Calvelix.Service.Common.Dns.Managers;
using Calvelix.Service.Common.Network.Observers;
using Calvelix.Service.Common.PowerProfile.Observers;
using Calvelix.Service.ProcessManagers;
using Calvelix.Service.Features.Diagnostics.Managers;
using Calvelix.Service.Features.VpnConnection.Managers;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.Features.VpnConnection.Observers;
using Calvelix.Service.Features.WebContentBlocker.Managers;
using Calvelix.Service.Features.WebContentBlocker.Observers;
using Calvelix.Service.Hubs;
using Calvelix.Utilities;
using IServiceProvider = System.IServiceProvider;
using MediatR;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.LeakProtection.Managers;
using Calvelix.Service.HostingEnvironment.Observers;
using Calvelix.Service.VPN.Wireguard.Managers;

namespace Calvelix.Service.Startup;

public class CalvelixServiceStartup : IHostedService
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Assigned only in StartAsync, and StopAsync depends on it having been set.
    /// </summary>
    private IMediator _mediator;
    public CalvelixServiceStartup(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _logger.Info("Starting app");

        // GetAutofacRoot gives the root lifetime scope, so these objects are resolved outside any
        // narrower scope.
        var scope = _serviceProvider.GetAutofacRoot();
        
        var eventAggregator = scope.Resolve<IEventAggregator>();
        scope.Resolve<INamedPipeAuthenticator>().Start();
        // The resolved instances are discarded here. Resolving them runs their constructors, which
        // for managers such as VpnServiceStartupManager subscribe them to the event aggregator.
        scope.Resolve<VpnServiceStartNotificationManager>();
        scope.Resolve<VpnServiceStartupManager>();
        scope.Resolve<HubClientDispatcher>();
        scope.Resolve<DnsResolveOptionsManager>();

        _mediator = scope.Resolve<IMediator>();

        ResolveServices(scope);
        ResolveWebContentBlockerServices(scope);
        ResolveDiagnosticsServices(scope);
        ResolveLeakProtectionServices(scope);
        // Publishing comes after every resolve so that all subscribed handlers receive the event.
        // The publish task is handed to Forget instead of being awaited, so StartAsync returns
        // before the handlers finish and startup is not held up by DNS, WireGuard or kill switch
        // work.
        eventAggregator.PublishAsync(new VpnServiceStarted(), cancellationToken).Forget();

        return Task.CompletedTask;
    }
    
    public async Task StopAsync(CancellationToken cancellationToken)
    {
        _logger.Info("Stopping app");
        _logger.Info("Cleaning up web content blocker on CalvelixServiceStartup stop");
        // The host's cancellation token is passed on to the command, so a shutdown timeout can cut
        // the clean-up short.
        await _mediator.Send(new CleanWebContentBlockerOnShutdownCommand(), cancellationToken);

        _logger.Info("App stopped");
    }

    private static void ResolveServices(ILifetimeScope scope)
    {
        scope.Resolve<IMachineStateObserver>();
        scope.Resolve<VpnConnectionNetworkObserver>();
        scope.Resolve<NetworkAvailabilityObserver>();
        scope.Resolve<TransferredDataResetManager>();
        scope.Resolve<VpnErrorAnalyticsManager>();
        scope.Resolve<VpnWfpLoggingManager>();
        scope.Resolve<ServiceCredentialsRefreshManager>();
        scope.Resolve<LatestEventLogCollectionManager>();
        // Resolved at startup so it is already subscribed when a VpnServiceStopped event is
        // published.
        scope.Resolve<VpnServiceStopManager>();
    }

    private static void ResolveWebContentBlockerServices(ILifetimeScope scope)
    {
        scope.Resolve<WebContentBlockerStateManager>();
        scope.Resolve<WebContentBlockerHealthCheckManager>();
        scope.Resolve<WebContentBlockerSynchronizationManager>();
        scope.Resolve<WebContentBlockerRemoveManager>();
        scope.Resolve<WebContentBlockerStateObserver>();
        scope.Resolve<WebContentBlockerFeatureObserver>();
        scope.Resolve<GatewayNetworkAdapterObserver>();
    }

    private static void ResolveDiagnosticsServices(ILifetimeScope scope)
    {
        scope.Resolve<DiagnosticsCollectionAnalyticsManager>();
    }

    private static void ResolveLeakProtectionServices(ILifetimeScope scope)
    {
        scope.Resolve<LeakProtectionExclusionsManager>();
    }

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
}
