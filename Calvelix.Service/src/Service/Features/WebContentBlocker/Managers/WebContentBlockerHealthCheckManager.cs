/*
 * Starts and stops periodic web content blocker health checks in response to
 * WebContentBlockerStateChanged events. The constructor registers the instance with the event
 * aggregator, so it can receive events as soon as it is built. An enabled event passes the
 * configured HealthCheckInterval and the checker's CheckState to the shared scheduler, and a
 * disabled event calls Stop on that same scheduler.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Service.Features.WebContentBlocker.Services.Monitoring;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Service.Features.WebContentBlocker.Managers;

public class WebContentBlockerHealthCheckManager : IHandle<WebContentBlockerStateChanged>
{
    private readonly IWebContentBlockerHealthChecker _webContentBlockerHealthChecker;
    private readonly IScheduler _scheduler;
    private readonly WebContentBlockerOptions _options;

    public WebContentBlockerHealthCheckManager(
        IEventAggregator eventAggregator,
        IWebContentBlockerHealthChecker webContentBlockerHealthChecker,
        IScheduler scheduler,
        WebContentBlockerOptions options)
    {
        _webContentBlockerHealthChecker = webContentBlockerHealthChecker;
        _scheduler = scheduler;
        _options = options;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(WebContentBlockerStateChanged message, CancellationToken cancellationToken)
    {
        if (message.IsEnabled)
        {
            await _scheduler.ExecuteOnStartAndRepeatedly(_options.HealthCheckInterval, _webContentBlockerHealthChecker.CheckState);
            return;
        }

        _scheduler.Stop();
    }
}
