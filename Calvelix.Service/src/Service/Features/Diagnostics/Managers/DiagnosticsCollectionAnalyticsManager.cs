/*
 * Forwards each DiagnosticsCollectionFailed event to the analytics logger as an error tagged with
 * the DiagnosticsCollection context. It subscribes itself in its constructor, so events arrive
 * only after an instance has been created.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.Diagnostics.Events;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.Diagnostics.Managers;

public class DiagnosticsCollectionAnalyticsManager : IHandle<DiagnosticsCollectionFailed>
{
  private readonly IAnalyticsLogger _analyticsLogger;

  public DiagnosticsCollectionAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
  {
    _analyticsLogger = analyticsLogger;

    eventAggregator.Subscribe(this);
  }

  public Task HandleAsync(DiagnosticsCollectionFailed message, CancellationToken cancellationToken)
  {
    _analyticsLogger.Error(message.Exception, new PropertyDictionary { { "Context", "DiagnosticsCollection" } });
    return Task.CompletedTask;
  }
}
