/*
 * Watches for three triggers: engine connection, a day change and a manual refresh request. While
 * the engine is connected, it refreshes both statistics sources and adds files scanned to
 * malicious websites blocked. When the running StatChange reports a positive change, it saves both
 * reports (throttled by the configured interval) and then publishes their totals. Service start
 * triggers initialization of both reporters. The event pipeline is built in the constructor and
 * stays live until Dispose releases its subscription.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Persistence.Contracts.Reporting;
using Calvelix.AntivirusService.Common.Time.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.NetProtection.Mappers;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Models;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Reporters;
using Calvelix.AntivirusService.Features.ProtectionStatus.Options;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting.Reports;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Managers;

public class ProtectionStatisticsReportingManager : IHandle<ServiceStarted>, IDisposable
{
    /// <summary>
    /// Serializes PersistReports so overlapping refreshes cannot both pass the interval check and
    /// both save before _lastReportPersistTime is updated.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly IRealtimeProtectionStatisticsReporter _realtimeProtectionStatisticsReporter;
    private readonly INetProtectionStatisticsReporter _netProtectionStatisticsReporter;
    private readonly IReportRepository _reportRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAntivirusEngineConnector _antivirusEngineConnector;
    private readonly IDisposable _subscriber;
    private readonly ITimeProvider _timeProvider;
    private readonly ProtectionStatisticsOptions _options;
    /// <summary>
    /// Starts at DateTime's default value, so the first change normally passes the interval check
    /// and is saved.
    /// </summary>
    private DateTime _lastReportPersistTime;

    public ProtectionStatisticsReportingManager(
        IRealtimeProtectionStatisticsReporter realtimeProtectionStatisticsReporter,
        INetProtectionStatisticsReporter netProtectionStatisticsReporter, IReportRepository reportRepository,
        IEventAggregator eventAggregator, IAntivirusEngineConnector antivirusEngineConnector,
        ProtectionStatisticsOptions options, ITimeProvider timeProvider)
    {
        _realtimeProtectionStatisticsReporter = realtimeProtectionStatisticsReporter;
        _netProtectionStatisticsReporter = netProtectionStatisticsReporter;
        _reportRepository = reportRepository;
        _options = options;
        _timeProvider = timeProvider;
        _eventAggregator = eventAggregator;
        _antivirusEngineConnector = antivirusEngineConnector;
        // Registers this instance so ServiceStarted messages reach HandleAsync.
        eventAggregator.Subscribe(this);

        // Kept so Dispose can end the merged event subscription.
        _subscriber = ObserveStatisticsRefreshRequests();
    }

    public void Dispose()
    {
        _subscriber?.Dispose();
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        // Init reader so the data is there before any of the plugins try to access it
        await _realtimeProtectionStatisticsReporter.Initialize();
        // The two reporters are initialized one after the other, realtime first.
        await _netProtectionStatisticsReporter.Initialize();
    }

    private IDisposable ObserveStatisticsRefreshRequests()
    {
        // Each event is mapped to a payload-free RefreshRequested marker, so the three streams
        // share one element type and can be merged.
        var engineConnectedEvents = Observe<AntivirusEngineConnected>();
        var historyChangesEvents = Observe<DayChanged>();
        var manualStatisticsRefreshRequestEvents = Observe<ProtectionStatisticsRefreshRequested>();

        return manualStatisticsRefreshRequestEvents
            .Merge(historyChangesEvents)
            .Merge(engineConnectedEvents)
            .Where(_ => _antivirusEngineConnector.IsConnected())
            .SelectAsync(async _ =>
            {
                var realtimeFiledScanned =
                    (await _realtimeProtectionStatisticsReporter.GetRefreshedStatistics())?.TotalFilesScanned;
                var maliciousWebsitesBlocked =
                    (await _netProtectionStatisticsReporter.GetRefreshedStatistics())
                    ?.TotalMaliciousWebsitesBlocked;

                // The sum is produced only when both reporters return statistics; if either
                // returns null, the whole result is null. For example, 120 files scanned and 3
                // sites blocked give 123.
                return realtimeFiledScanned.HasValue && maliciousWebsitesBlocked.HasValue
                    ? realtimeFiledScanned.Value + maliciousWebsitesBlocked.Value
                    : (long?)null;
            })
            .Scan(StatChange.Start,
            (prev, curr) => prev.Next((ulong?)curr ?? prev.Value))
            .Where(c => c.ChangedBy > 0)
            .SubscribeSafeAsync(PublishAndPersist);
    }

    private async Task PublishAndPersist(StatChange change)
    {
        // We want to publish after persisting so that events which resulted in statistic refresh are already available in persistence
        var realtimeProtectionReport = await _realtimeProtectionStatisticsReporter.GetStatistics();
        // The reports are read again with GetStatistics rather than reused from the refresh step,
        // so the persisted and published values come from this later read.
        var netProtectionReport = await _netProtectionStatisticsReporter.GetStatistics();

        await PersistReports(realtimeProtectionReport, netProtectionReport);
        await PublishReportChanged(realtimeProtectionReport, netProtectionReport);
    }

    private async Task PersistReports(RealtimeProtectionStatisticsReport realtimeProtectionStatisticsReport,
        NetProtectionStatisticsReport netProtectionStatisticsReport)
    {
        using (await _lock.LockAsync())
        {
            var now = _timeProvider.Now();
            // With a five-minute interval and a save at 10:00, a change at 10:03 is published but
            // not saved, while one at 10:05 saves both reports. A skipped save is not retried
            // unless another change arrives.
            if (_lastReportPersistTime.Add(_options.ReportCacheInterval) <= now)
            {
                _lastReportPersistTime = now;
                // Both reports are saved under fixed keys, and each save replaces its report's
                // previous entry under the same name if the repository stores one entry per key.
                await _reportRepository.SaveReport("RealtimeProtectionStatistics",
                    realtimeProtectionStatisticsReport.MapToPersistence());

                await _reportRepository.SaveReport("NetProtectionStatistics",
                    netProtectionStatisticsReport.MapToPersistence());
            }
        }
    }

    private async Task PublishReportChanged(RealtimeProtectionStatisticsReport realtimeReport,
        NetProtectionStatisticsReport netProtectionReport)
    {
        // The event carries only the two totals; subscribers that need the full reports must read
        // them from persistence.
        await _eventAggregator.PublishAsync(new ProtectionStatisticsReportChanged
        {
            TotalFilesScanned = realtimeReport.TotalFilesScanned,
            TotalWebsitesBlocked = netProtectionReport.TotalMaliciousWebsitesBlocked
        });
    }

    private IObservable<RefreshRequested> Observe<T>() where T : class, IEvent
    {
        return _eventAggregator.Observe<T>().Select(_ => new RefreshRequested());
    }

    private class RefreshRequested
    {
    }
}
