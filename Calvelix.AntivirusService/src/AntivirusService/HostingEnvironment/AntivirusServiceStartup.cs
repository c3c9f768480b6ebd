/*
 * Starts the antivirus service when the .NET generic host runs it as a hosted service. It takes
 * the Autofac root scope from the host's service provider and resolves a long, fixed sequence of
 * feature components, then asks an event-scheduler factory to start periodic events using
 * intervals from option objects. Every Resolve result is discarded, so each call exists only to
 * get that component built inside the container. Grouped helper methods handle related components,
 * and webcam parts are skipped when the options report the feature unsupported. After all
 * resolution, a ServiceStarted event is published without being awaited, and stopping does
 * nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NLog;
using Calvelix.AntivirusService.Common.Time;
using Calvelix.AntivirusService.Connection.Hubs.Dispatchers;
using Calvelix.AntivirusService.Features.EngineConnection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Managers;
using Calvelix.AntivirusService.Features.EngineConnection.Options;
using Calvelix.AntivirusService.Features.ExternalDevices.Publishers;
using Calvelix.AntivirusService.Features.ExternalDevices.ProcessManager;
using Calvelix.AntivirusService.Features.Exclusions.ProcessManagers;
using Calvelix.AntivirusService.Features.License.Options;
using Calvelix.AntivirusService.Features.License.Events;
using Calvelix.AntivirusService.Features.License.ProcessManagers;
using Calvelix.AntivirusService.Features.Localization.ProcessManagers;
using Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;
using Calvelix.AntivirusService.Features.NetProtection.Publishers;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.ProcessManagers;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers;
using Calvelix.AntivirusService.Features.ProtectionHistory.Events;
using Calvelix.AntivirusService.Features.ProxyMonitoring.ProcessManagers;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Managers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;
using Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;
using Calvelix.AntivirusService.Features.Scanning.Publishers;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.Features.Scanning.ProcessManagers;
using Calvelix.AntivirusService.Features.Settings.ProcessManagers;
using Calvelix.AntivirusService.Features.Setup.Managers;
using Calvelix.AntivirusService.Features.Subscription.Options;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Features.Subscription.ProcessManagers;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.AntivirusService.Features.Update.Managers;
using Calvelix.AntivirusService.Features.Update.Options;
using Calvelix.AntivirusService.Features.Scanning;
using Calvelix.AntivirusService.Features.ProtectionStatus.Managers;
using Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers;
using Calvelix.AntivirusService.Features.WebcamProtection.Options;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.AntivirusService.HostingEnvironment.ProcessManagers;
using Calvelix.AntivirusService.Messaging.Scheduling;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Messaging;
using Calvelix.Utilities;
using IWebcamActivityDetector = TelleRen.Core.Contracts.WebcamProtection.IWebcamActivityDetector;

namespace Calvelix.AntivirusService.HostingEnvironment;

/// <summary>
/// The host calls StartAsync at startup; the primary constructor only captures the provider, so
/// nothing is resolved or built until StartAsync runs.
/// </summary>
public class AntivirusServiceStartup(IServiceProvider serviceProvider) : IHostedService
{
    /// <summary>
    /// NLog logger named after this class, shared by all instances because the field is static.
    /// </summary>
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Kept only so StartAsync can reach the Autofac root later; the constructor does no resolution
    /// itself.
    /// </summary>
    private readonly IServiceProvider _serviceProvider = serviceProvider;

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _logger.Info("Starting antivirus app");
        // GetAutofacRoot works only when the host's provider is Autofac-backed, and every later
        // Resolve runs against this root scope rather than a child scope.
        var container = _serviceProvider.GetAutofacRoot();
        // Resolved up front but used only at the very end, to announce that startup finished.
        var eventAggregator = container.Resolve<IEventAggregator>();

        // Each Resolve here throws its result away; what matters is that the component and its
        // dependencies get built, in the order written, so reordering lines changes which
        // constructor runs first.
        container.Resolve<TimeZoneResetManager>();
        // The only component in this method with an explicit Start call; it runs right after the
        // time-zone manager and before any of the other components are built.
        container.Resolve<NamedPipeAuthenticator>().Start();
        container.Resolve<ServiceSettingsManager>();
        container.Resolve<ServiceStartNotificationManager>();
        container.Resolve<LanguageInitializationManager>();
        container.Resolve<UpdaterEventsPublisher>();
        container.Resolve<UpdateManager>();
        container.Resolve<ManualScannerEventsPublisher>();
        container.Resolve<RealtimeProtectionEventsPublisher>();
        container.Resolve<EngineConnectorEventsPublisher>();
        container.Resolve<QuarantineEventsPublisher>();
        container.Resolve<NetProtectionEventsPublisher>();
        container.Resolve<MessageBridgeDispatcher>();
        container.Resolve<ScanAbortManager>();
        container.Resolve<HangingScanDetector>();
        container.Resolve<ThreatBuilder>();
        container.Resolve<ScanPersistenceManager>();
        container.Resolve<ScanStarter>();
        container.Resolve<ScanDataResolver>();
        container.Resolve<AntivirusSubscriptionExpirationHandler>();
        container.Resolve<ScanExclusionSynchronizer>();
        container.Resolve<WebExclusionsSynchronizer>();
        container.Resolve<QuarantineAutoDeleteManager>();
        container.Resolve<QuarantinedThreatsSynchronizer>();
        container.Resolve<UnremovableThreatDetector>();
        container.Resolve<UpdateSetupInitializationManager>();
        container.Resolve<LicenseExpirationHandler>();
        container.Resolve<LicenseSynchronizer>();
        container.Resolve<ScanAnalyticsManager>();
        container.Resolve<HangingScanAnalyticsManager>();
        container.Resolve<UpdateAnalyticsManager>();
        container.Resolve<SetupAnalyticsManager>();
        container.Resolve<AntivirusEngineCorruptionDetectionManager>();
        container.Resolve<AntivirusContextMenuRegistrationManager>();
        container.Resolve<DayChangedNotifierStarter>(); 
        container.Resolve<ExclusionsAnalyticsManager>();
        container.Resolve<AntivirusEngineSizeThresholdReachedDetector>();
        container.Resolve<AntivirusEngineSizeAnalyticsManager>();
        container.Resolve<ExternalDeviceScanNotificationManager>();
        container.Resolve<AntivirusEngineSizeDiagnosticsCollector>();
        container.Resolve<ProtectionStatusNotificationManager>();
        container.Resolve<NetProtectionStatisticsManager>(); 
        
        // Runs before the webcam support check, so WebcamProtectionHistoryPersistenceManager is
        // built even when webcam protection is unsupported.
        StartProtectionHistoryTracking(container); 

        // The helpers run in this order: webcam check, event schedulers, then engine, realtime,
        // net protection, scheduled scans, malware, performance, proxy and external-device
        // components.
        ResolveWebcamProtectionComponents(container);
        StartEventSchedulers(container);
        StartAntivirusEngineManagers(container);
        StartRealtimeProtectionManagers(container);
        StartNetProtectionManagers(container);
        StartScheduledScanManagers(container);
        StartMalwareMonitoring(container);
        StartPerformanceMonitoring(container);
        StartProxyMonitoring(container);
        StartExternalDeviceManagers(container);

        // Sent only after every component above exists, so anything built earlier can observe it;
        // the task is not awaited, and the token reaches only this publish call, not the
        // resolution steps.
        eventAggregator.PublishAsync(new ServiceStarted(), cancellationToken).Forget();

        // Startup is synchronous, so a completed task is returned once all resolution and the
        // unawaited publish call have been issued.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Nothing resolved in StartAsync is stopped or disposed by this class on shutdown.
    /// </summary>
    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    private static void StartProxyMonitoring(ILifetimeScope container)
    {
        container.Resolve<AntivirusProxyMonitoringManager>();
        container.Resolve<AntivirusProxyStatusCheckingManager>();
        container.Resolve<AntivirusProxyMonitoringAnalyticsManager>();
    }

    /// <summary>
    /// Reads WebcamProtectionOptions first; when IsWebcamProtectionSupported is false it returns
    /// before any webcam manager or the activity detector is resolved.
    /// </summary>
    private static void ResolveWebcamProtectionComponents(ILifetimeScope container)
    {
        var webcamProtectionOptions = container.Resolve<WebcamProtectionOptions>();
        if (!webcamProtectionOptions.IsWebcamProtectionSupported)
        {
            return;
        }
        
        container.Resolve<WebcamProtectionStartupManager>();
        container.Resolve<WebcamProtectionLoggingManager>();
        container.Resolve<WebcamProtectionFeatureManager>();
        container.Resolve<WebcamProtectionAnalyticsManager>();
        container.Resolve<WebcamAccessManager>();
        container.Resolve<WebcamProtectionStateManager>();
        // Webcam activity monitoring is reached only from here, so it falls under the same support
        // check.
        StartWebcamActivityMonitoring(container);
    }

    private static void StartScheduledScanManagers(ILifetimeScope container)
    {
        container.Resolve<ScheduledScansMigrationManager>();
        container.Resolve<ScanScheduleManager>();
        container.Resolve<ScheduledScanNotificationScheduleManager>();
        container.Resolve<ScheduledScansQueueManager>();
        container.Resolve<ScheduledScansStartupManager>();
    }

    /// <summary>
    /// Each StartNew pairs an event type with an interval read from an options object, for example
    /// LicenseCheckIntervalPassed with LicenseCheckInterval; the interval values pass through
    /// unchanged, with no checks in this method.
    /// </summary>
    private static void StartEventSchedulers(ILifetimeScope container)
    {
        var schedulerFactory = container.Resolve<IEventSchedulerFactory>();
        var licenseOptions = container.Resolve<AntivirusLicenseOptions>();
        var subscriptionOptions = container.Resolve<AntivirusSubscriptionOptions>();
        var updateOptions = container.Resolve<UpdateOptions>();
        var engineAnalyticsOptions = container.Resolve<AntivirusEngineAnalyticsOptions>();
        var protectionHistoryOptions = container.Resolve<ProtectionHistoryOptions>();
        var protectionHistoryAnalyticsOptions = container.Resolve<ProtectionHistoryAnalyticsOptions>();

        schedulerFactory.StartNew<LicenseCheckIntervalPassed>(licenseOptions.LicenseCheckInterval);
        schedulerFactory.StartNew<AntivirusSubscriptionCheckIntervalPassed>(subscriptionOptions.SubscriptionCheckInterval);
        schedulerFactory.StartNew<UpdateCheckIntervalPassed>(updateOptions.UpdateInterval);
        schedulerFactory.StartNew<AntivirusEngineSizeCheckIntervalPassed>(engineAnalyticsOptions.SizeThresholdReachedCheckInterval);
        schedulerFactory.StartNew<ProtectionHistoryCleanupIntervalPassed>(protectionHistoryOptions.CleanupCheckInterval);
        schedulerFactory.StartNew<ProtectionHistoryItemCountAnalyticsCheckIntervalPassed>(protectionHistoryAnalyticsOptions.ItemCountAnalyticsCheckInterval);
    }

    private static void StartNetProtectionManagers(ILifetimeScope container)
    {
        container.Resolve<NetProtectionSynchronizationManager>(); 
        container.Resolve<NetProtectionStartupManager>();
        container.Resolve<NetProtectionInitializationManager>();
        container.Resolve<NetProtectionResumeManager>();
        container.Resolve<NetProtectionAnalyticsManager>(); 
    }

    private static void StartRealtimeProtectionManagers(ILifetimeScope container)
    {
        container.Resolve<RealtimeProtectionSynchronizationManager>();
        container.Resolve<RealtimeProtectionStartupManager>();
        container.Resolve<RealtimeProtectionResumeManager>();
        container.Resolve<ProtectionStatisticsReportingManager>();
        container.Resolve<RealtimeProtectionAnalyticsManager>();
    }

    /// <summary>
    /// Called right after the event schedulers start and before the realtime and net protection
    /// managers are built.
    /// </summary>
    private static void StartAntivirusEngineManagers(ILifetimeScope container)
    {
        container.Resolve<AntivirusEngineConnectionManager>();
        container.Resolve<AntivirusEngineConfigurationManager>();
        container.Resolve<WscSubscriptionExpirationSynchronizer>();
        container.Resolve<SubscriptionExpirationWscUpdater>();
        container.Resolve<UnsuccessfulConnectionAnalyticsManager>();
        container.Resolve<ConnectionAnalyticsManager>();
        container.Resolve<EngineDetailsManager>(); 
    }

    private static void StartWebcamActivityMonitoring(ILifetimeScope container)
    {
        // IWebcamActivityDetector is the alias declared among the usings for the TelleRen contract
        // type, and it is resolved before WebcamActivityMonitoringManager.
        container.Resolve<IWebcamActivityDetector>();
        container.Resolve<WebcamActivityMonitoringManager>();
    }

    private static void StartPerformanceMonitoring(ILifetimeScope container)
    {
        container.Resolve<PerformanceMonitoringManager>();
        container.Resolve<PerformanceAnalyticsManager>();
    }

    private static void StartMalwareMonitoring(ILifetimeScope container)
    {
        container.Resolve<NetProtectionMalwareMonitoringManager>();
        container.Resolve<NetProtectionMalwareAnalyticsManager>();
    }

    private static void StartExternalDeviceManagers(ILifetimeScope container)
    {
        container.Resolve<ExternalDeviceEventsPublisher>();
        container.Resolve<ExternalDeviceNotificationSynchronizationManager>();
    }

    /// <summary>
    /// StartAsync calls this before StartEventSchedulers, so the cleanup and item-count managers
    /// are built before ProtectionHistoryCleanupIntervalPassed and
    /// ProtectionHistoryItemCountAnalyticsCheckIntervalPassed are scheduled.
    /// </summary>
    private static void StartProtectionHistoryTracking(ILifetimeScope container)
    {
        container.Resolve<ScanProtectionHistoryPersistenceManager>();
        container.Resolve<RealtimeProtectionHistoryPersistenceManager>();
        container.Resolve<NetProtectionHistoryPersistenceManager>();
        container.Resolve<WebcamProtectionHistoryPersistenceManager>();
        container.Resolve<EngineProtectionHistoryPersistenceManager>();
        container.Resolve<ProtectionHistoryCleanupManager>();
        container.Resolve<ProtectionHistoryItemCountAnalyticsManager>();
    }
}
