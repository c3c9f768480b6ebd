/*
 * Turns each ProxyIssueDetected event into an analytics event named
 * Av_ProxyMonitoring_IssueDetected, carrying the issue type as its text form. The instance
 * subscribes itself to the event aggregator in its constructor, so it receives events only after
 * the container has created it.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.ProcessManagers;

public class AntivirusProxyMonitoringAnalyticsManager : IHandle<ProxyIssueDetected>
{
    private readonly IAnalyticsLogger _analyticsLogger;


    public AntivirusProxyMonitoringAnalyticsManager(IEventAggregator eventAggregator,
        IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;

        eventAggregator.Subscribe(this, true);
    }


    public Task HandleAsync(ProxyIssueDetected message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Event("Av_ProxyMonitoring_IssueDetected",
            new PropertyDictionary
            {
                { "ProxyIssue", message.IssueType.ToString() }
            });

        // The analytics call is not awaited, so a completed task is returned, and the cancellation
        // token is never consulted.
        return Task.CompletedTask;
    }
}
