/*
 * Turns each HangingScanDetected message into an analytics event named Av_Scan_HangingScanDetected
 * that carries no extra properties.
 */
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class HangingScanAnalyticsManager : IHandle<HangingScanDetected>
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public HangingScanAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
    {
        _analyticsLogger = analyticsLogger;
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(HangingScanDetected message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Event("Av_Scan_HangingScanDetected");
        return Task.CompletedTask;
    }
}
