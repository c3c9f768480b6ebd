/*
 * Writes an event-log entry when a ServiceStarted message arrives. The constructor subscribes the
 * instance to the event aggregator, so constructing it is all the wiring needed; HandleAsync then
 * calls the notifier and returns without awaiting anything.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.AntivirusService.HostingEnvironment.Notifiers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.HostingEnvironment.ProcessManagers;

public class ServiceStartNotificationManager : IHandle<ServiceStarted>
{
    private readonly IEventLogNotifier _antivirusEventLogNotifier;

    public ServiceStartNotificationManager(
        IEventAggregator eventAggregator,
        IEventLogNotifier antivirusEventLogNotifier)
    {
        _antivirusEventLogNotifier = antivirusEventLogNotifier;

        eventAggregator.Subscribe(this, true);
    }

    public Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        // The notifier call is synchronous, so any exception it throws escapes HandleAsync
        // directly rather than through the returned task.
        _antivirusEventLogNotifier.NotifyServiceStarted();

        return Task.CompletedTask;
    }
}
