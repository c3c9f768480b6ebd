/*
 * Turns web content blocker events into analytics calls. Initialization becomes a status event, a
 * state change becomes a settings-change event labelled "on" or "off", and a DNS error becomes a
 * notification event. Each analytics call is started with Forget rather than awaited, and each
 * handler then returns a completed task, so the publisher never waits on analytics.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.Managers;

public class WebContentBlockerAnalyticsManager: 
    IHandle<WebContentBlockerStateChanged>,
    IHandle<WebContentBlockerInitialized>,
    IHandle<WebContentBlockerDnsErrorOccured>
{
	private readonly IAnalyticsController _analyticsController;

    public WebContentBlockerAnalyticsManager(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public Task HandleAsync(WebContentBlockerInitialized message, CancellationToken cancellationToken)
    {
        // Setup is reported as completed every time the initialized event arrives; nothing here
        // stops a repeat report.
        _analyticsController.TriggerStatusEvent(new EventData
        {
            Action = "web_content_blocker_setup",
            Label = "completed"
        }).Forget();
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebContentBlockerStateChanged message, CancellationToken cancellationToken)
    {
        // IsEnabled true gives the label "on" and false gives "off".
        var state = message.IsEnabled? "on" : "off";
        _analyticsController.TriggerSettingsChangeEvent(new EventData
        {
            Action = "web_content_blocker",
            Label = state
        }).Forget();
        return Task.CompletedTask;
    }
    
    public Task HandleAsync(WebContentBlockerDnsErrorOccured message, CancellationToken cancellationToken)
    {
        // The reason label is fixed, so every DNS error event is reported as the same cause
        // whatever the message carries.
        _analyticsController.TriggerNotificationEvent("web_content_blocker_error", "no_ipv4_dns_address").Forget();
        return Task.CompletedTask;
    }
}
