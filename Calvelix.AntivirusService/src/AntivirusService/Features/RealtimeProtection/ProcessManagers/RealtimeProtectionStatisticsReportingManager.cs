/*
 * Keeps realtime protection statistics current. Refresh requests, day changes and engine
 * connections each trigger a statistics refresh while the engine is connected. Only when the
 * files-scanned total changes does the manager read the full report, save it at most once per
 * cache interval and publish a change event. The constructor wires both the ServiceStarted
 * handler, which initializes the reporter, and the reactive pipeline, whose subscription Dispose
 * releases. Saving is serialized by an async lock, and the last-save time is shared across
 * triggers.
 */
using Calvelix.AntivirusService.Common.Time.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting.Reports;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Persistence.Contracts.Reporting;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using RealtimeProtectionStatisticsReportModel = TelleRen.Persistence.Contracts.Reporting.RealtimeProtectionStatisticsReportModel;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;

public class RealtimeProtectionStatisticsReportingManager : IHandle<ServiceStarted>, IDisposable
{
    private readonly IRealtimeProtectionStatisticsReporter _realtimeProtectionStatisticsReporter;
    private readonly IReportRepository _reportRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAntivirusEngineConnector _antivirusEngineConnector;
    private readonly IDisposable _subscriber;
    /// <summary>
    /// Serializes PersistReport so two overlapping changes cannot both pass the interval check and
    /// save.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly ITimeProvider _timeProvider;
    private readonly RealtimeProtectionStatisticsOptions _options;
    /// <summary>
    /// Starts at the default DateTime, so the first report after start-up passes the interval
    /// check.
    /// </summary>
    private DateTime _lastReportPersistTime;
    
    public RealtimeProtectionStatisticsReportingManager(
        IRealtimeProtectionStatisticsReporter realtimeProtectionStatisticsReporter,
        IReportRepository reportRepository,
        IEventAggregator eventAggregator,
        IAntivirusEngineConnector antivirusEngineConnector,
        RealtimeProtectionStatisticsOptions options,
        ITimeProvider timeProvider)
    {
        _realtimeProtectionStatisticsReporter = realtimeProtectionStatisticsReporter;
        _reportRepository = reportRepository;
        _options = options;
        _timeProvider = timeProvider;
        _eventAggregator = eventAggregator;
        _antivirusEngineConnector = antivirusEngineConnector;
        eventAggregator.Subscribe(this);
        _subscriber = ObserveRealtimeStatisticsRefreshRequests();
    }

    public void Dispose()
    {
        _subscriber?.Dispose();
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        await _realtimeProtectionStatisticsReporter.Initialize();
    }

    private IDisposable ObserveRealtimeStatisticsRefreshRequests()
    {
        var connected = Observe<AntivirusEngineConnected>();
        var midnight = Observe<DayChanged>();
        var researchChanged = Observe<RealtimeProtectionStatisticsRefreshRequested>();

        return researchChanged
            .Merge(midnight)
            .Merge(connected)
            .Where(_ => _antivirusEngineConnector.IsConnected())
            .SelectAsync(async _ =>
            {
                var stats = await _realtimeProtectionStatisticsReporter.GetRefreshedStatistics();
                // A null statistics result becomes null here, which the Scan below treats as no
                // new value.
                return stats?.TotalFilesScanned;
            })
            .Scan(StatChange.Start,
                (prev, curr) => prev.Next((ulong?)curr ?? prev.Value))
            .Where(c => c.ChangedBy > 0)
            .SubscribeSafeAsync(PublishAndPersist);
    }

    private async Task PublishAndPersist(StatChange change)
    {
        // Reads the current report rather than reusing the refreshed total. Publishing happens for
        // every passing change, even when PersistReport skips the save.
        var report = await _realtimeProtectionStatisticsReporter.GetStatistics();
        await PersistReport(report);

        await _eventAggregator.PublishAsync(report.MapToChangedEvent());
    }
    
    private async Task PersistReport(RealtimeProtectionStatisticsReport report)
    {
        using var _ = await _lock.LockAsync();
        var now = _timeProvider.Now();

        // Take a five-minute interval and a save at 10:00. A change at 10:03 is published but not
        // saved, while one at 10:05 is saved and resets the timer. A skipped report is only saved
        // if a later change arrives after the interval.
        if (_lastReportPersistTime.Add(_options.ReportCacheInterval) <= now)
        {
            _lastReportPersistTime = now;
            await _reportRepository.SaveReport(ReportNames.RealtimeProtectionStatistics, report.MapToPersistence());
        }
    }

    private IObservable<RefreshRequested> Observe<T>() where T : class, IEvent
    {
        // Each event type is mapped to the same marker type so the three streams can be merged.
        return _eventAggregator.Observe<T>().Select(_ => new RefreshRequested());
    }

    private class RefreshRequested {}
}
