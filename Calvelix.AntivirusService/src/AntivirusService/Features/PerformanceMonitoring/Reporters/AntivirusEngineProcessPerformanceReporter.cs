/*
 * Samples the configured engine process's performance on a timer and publishes a
 * HighResourcesUsageDetected event once CPU usage has stayed at or above the threshold for enough
 * consecutive ticks. Start builds the Rx pipeline and stores its subscription in _monitorStream.
 * Stop and Dispose tear that subscription down, and all three take the same lock. Inside the
 * pipeline, each tick number travels with its sample so that Scan can spot gaps. Failed reads are
 * dropped but still use up a tick number, so they break a run just like a low-CPU sample.
 */
using System.Reactive.Linq;
using FluentResults;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Events;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Options;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Providers;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Reporters;

public class AntivirusEngineProcessPerformanceReporter : IPerformanceReporter
{
    private readonly IPerformanceDataProvider _performanceDataProvider;
    private readonly ISchedulerProvider _schedulerProvider;
    private readonly IEventAggregator _eventAggregator;
    private readonly PerformanceMonitoringOptions _options;
    private readonly object _sync = new();
    private IDisposable _monitorStream = null;

    public AntivirusEngineProcessPerformanceReporter(
        IPerformanceDataProvider performanceDataProvider,
        ISchedulerProvider schedulerProvider,
        IEventAggregator eventAggregator,
        PerformanceMonitoringOptions options)
    {
        _performanceDataProvider = performanceDataProvider;
        _schedulerProvider = schedulerProvider;
        _eventAggregator = eventAggregator;
        _options = options;
    }

    /// <summary>
    /// Does the same thing as Stop, so a later Start can subscribe again.
    /// </summary>
    public void Dispose()
    {
        lock (_sync)
        {
            _monitorStream?.Dispose();
            _monitorStream = null;
        }
    }

    /// <summary>
    /// Has no effect while a subscription already exists, so repeated calls never create a second
    /// timer.
    /// </summary>
    public void Start()
    {
        lock (_sync)
        {
            StartIfNotRunning();
        }
    }

    public void Stop()
    {
        lock (_sync)
        {
            _monitorStream?.Dispose();
            _monitorStream = null;
        }
    }

    private void StartIfNotRunning()
    {
        if (_monitorStream is not null)
        {
            return;
        }
        
        // This is the number of consecutive over-threshold samples needed for one report. For
        // example, a 60 s threshold and a 5 s interval give 12. The cast truncates, so a threshold
        // shorter than the interval gives 0, and then every single high sample is reported.
        var itemsLimit = (int)(_options.CpuUsageTimeThreshold.TotalSeconds / _options.MonitorInterval.TotalSeconds);

        // Interval emits 0, 1, 2 and so on on the provider's scheduler, and that value becomes
        // Number. Only runs of at least itemsLimit samples pass the Count filter. Each passing run
        // is copied and handed to the async publisher.
        _monitorStream = Observable
            .Interval(_options.MonitorInterval, _schedulerProvider.GetForTimeBaseOperations())
            .Select(GetPerformanceData)
            .Where(p => p.IsSuccess)
            .Select(p => p.Value)
            .Where(ReachedCpuThreshold)
            .Scan(new List<PerformanceDataSequenceItem>(), (sequence, data) => AggregatePerformanceData(sequence, data, itemsLimit))
            .Where(d => d.Count >= itemsLimit)
            .Select(l => l.ToList())
            .SubscribeSafeAsync(ReportResourceUsageLimitReached);
    }

    private Result<PerformanceDataSequenceItem> GetPerformanceData(long number)
    {
        var performanceDataResult = _performanceDataProvider.GetData(_options.AntivirusEngineProcessName);
        return performanceDataResult.Map(d => new PerformanceDataSequenceItem
        {
            Number = number,
            Data = d
        });
    }

    private bool ReachedCpuThreshold(PerformanceDataSequenceItem performanceData)
    {
        return performanceData.Data.CpuUsage >= _options.CpuPercentageThreshold;
    }

    private static List<PerformanceDataSequenceItem> AggregatePerformanceData(List<PerformanceDataSequenceItem> dataSequence, PerformanceDataSequenceItem newData, int itemsLimit)
    {
        // Once a full run has been emitted, the next sample starts a fresh run. With a limit of 3
        // and all ticks 0–5 high, [0,1,2] is reported and then [3,4,5], rather than every tick
        // after the third.
        var reachedItemsLimit = dataSequence.Count >= itemsLimit;
        if (reachedItemsLimit)
        {
            return [newData];
        }

        if (!dataSequence.Any())
        {
            return [newData];
        }
            
        var lastData = dataSequence.Last();
        // Any skipped tick restarts the run. For example, if the last item is 4 and the new one is
        // 6, the result is [6].
        var notConsecutive = newData.Number - lastData.Number != 1;
        if (notConsecutive)
        {
            return [newData];
        }

        dataSequence.Add(newData);
            
        return dataSequence;
    }

    /// <summary>
    /// Averages CPU and RAM across the run. The RAM average is truncated to whole bytes by the
    /// cast.
    /// </summary>
    private async Task ReportResourceUsageLimitReached(List<PerformanceDataSequenceItem> dataSequence)
    {
        await _eventAggregator.PublishAsync(new HighResourcesUsageDetected
        {
            AverageCpuUsage = dataSequence.Average(d => d.Data.CpuUsage),
            AverageRamUsageBytes = (long)dataSequence.Average(d => d.Data.RamUsageBytes)
        }, CancellationToken.None);
    }
        
    /// <summary>
    /// Pairs a sample with the interval tick that produced it, so AggregatePerformanceData can test
    /// whether samples are consecutive.
    /// </summary>
    private record PerformanceDataSequenceItem
    {
        public required long Number { get; init; }
        public required PerformanceData Data { get; init; }
    }
}
