using System.Reactive.Linq;
using FluentResults;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Events;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Options;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Providers;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Reporters;

/// <summary>
/// Contract of AntivirusEngineProcessPerformanceReporter, as its callers use it.
/// </summary>
public interface IPerformanceReporter
{
    /// <summary>
    /// Start and Stop are the only members callers use; anything else on the implementation stays
    /// behind this contract.
    /// </summary>
    void Start();
    void Stop();
}
